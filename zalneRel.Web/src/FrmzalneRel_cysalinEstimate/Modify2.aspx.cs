/*
 * Edits the mid-year and year-end estimate rows of one decided-detail record, with one row of
 * controls for each period. Page_Load checks menu permission and restores the lookup keys. On the
 * first request, Page_PreRender loads the existing estimates and the decided detail into
 * ViewState, fills both rows, and then lets SetControlsEnable store the open period in
 * ViewState["OpenType"], which SetControlsVisible and btnSave_Click read later. btnSave_Click
 * checks the typed amounts against the decided or application money inside a TransactionScope and
 * passes the open period to DataEdit. DataEdit deletes, updates or inserts one estimate, rewrites
 * fields on the decided detail, saves both DAOs and can run the configured budget checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Configuration;
using System.Transactions;
using MyLibrary;
using MyLibrary.Plugin;
using Core.BaseForm;
using DBModel;
using ShareTable;
using ShareTable.DAO;
using ToolsFun;
using shareFunction01;

namespace zalneRel.Web.FrmzalneRel_cysalinEstimate
{
    public partial class Modify2 : basePage
    {
        /// <summary>
        /// 支出科目代碼下拉選單的資料來源
        /// </summary>
        protected ObjectDataSource ODS_oulOutlayCode01;
        /// <summary>
        /// 支出科目代碼下拉選單的資料來源
        /// </summary>
        protected ObjectDataSource ODS_oulOutlayCode02;

        /// <summary>
        /// 取得或設定查詢條件
        /// </summary>
        public cysalinEstimateDAO.cysalinEstimateView Keys
        {
            // The null check together with the as cast means that a missing entry and an entry of
            // another type both give null. The value lives in ViewState, so it survives postbacks
            // without being read from the query string again.
            get { return (ViewState["Keys"] != null) ? ViewState["Keys"] as cysalinEstimateDAO.cysalinEstimateView : null; }
            set { ViewState["Keys"] = value; }
        }

        /// <summary>
        /// 取得決標明細檔的查詢條件
        /// </summary>
        private cysalinDecideDtl _cysalinDecideDtl
        {
            // This is filled only on the first request in Modify status and kept in ViewState. On
            // postback, btnSave_Click and DataEdit take their key values and copied fields from
            // this stored copy, not from the database.
            get { return (ViewState["cysalinDecideDtl"] != null) ? ViewState["cysalinDecideDtl"] as cysalinDecideDtl : null; }
            set { ViewState["cysalinDecideDtl"] = value; }
        }
        /// <summary>
        /// 當年中有估列資料時，會給值以利其餘程式邏輯判斷
        /// </summary>
        private cysalinEstimate _cysalinEstimate01
        {
            // This holds the estimate whose type is "0". Row 01 shows it, btnSave_Click uses it
            // when OpenType is 1, and null here means DataEdit takes the insert path for that
            // period.
            get { return (ViewState["cysalinEstimate01"] != null) ? ViewState["cysalinEstimate01"] as cysalinEstimate : null; }
            set { ViewState["cysalinEstimate01"] = value; }
        }
        /// <summary>
        /// 當『年底底』有估列資料時，會給值以利其餘程式邏輯判斷
        /// </summary>
        private cysalinEstimate _cysalinEstimate02
        {
            // This holds the estimate whose type is "1". Row 02 shows it, btnSave_Click uses it
            // when OpenType is 2, and null here sends DataEdit to the insert path.
            get { return (ViewState["cysalinEstimate02"] != null) ? ViewState["cysalinEstimate02"] as cysalinEstimate : null; }
            set { ViewState["cysalinEstimate02"] = value; }
        }

        /// <summary>
        /// 在 Page_Load 事件，初始化參數
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string sMenuID = Request.QueryString["MenuID"];

            //判斷使用者權限
            using (sysMenuBaseDAO _sysMenuBaseDAO = new sysMenuBaseDAO())
            {
                // Mod is the permission code returned for this menu and user. Later code treats
                // "2" as the level that keeps the edit cells visible and can still edit rows
                // already marked passed.
                Mod = _sysMenuBaseDAO.checkMenu(sMenuID, UserNo);
            }
            if (string.IsNullOrWhiteSpace(Mod))
            {
                WebMsgFun.Show("您沒有權限進入此單元。");
                // Response.End stops the request here, so InitAllKeys and the later page events
                // never run for a user without permission.
                Response.End();
            }

            // This runs on every request so that Keys is ready before Page_PreRender and
            // btnSave_Click read it.
            InitAllKeys();
        }
        /// <summary>
        /// 在 Page_PreRender 設定相關控制項屬性
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //在第一次進入編輯頁面時,才參考Keys修改
                if (FormStatus == PageFormStatus.Modify)
                {
                    //取得估列年中的資料
                    if (Keys != null)
                    {
                        // The five key parts of the decided detail select all of its estimates.
                        // When there is more than one row of a type, FirstOrDefault keeps the
                        // first, and a missing type leaves that slot null.
                        List<cysalinEstimate> dataList = new cysalinEstimateDAO().getList(Keys.cysalinYear, Keys.cysalinApplyNo, Keys.cysalinApplySeq, Keys.cysalinDecideNo, Keys.cysalinDecideSeq)
                            .ToList();
                        _cysalinEstimate01 = dataList.Where(x => x.zalneRelype == "0").FirstOrDefault();
                        _cysalinEstimate02 = dataList.Where(x => x.zalneRelype == "1").FirstOrDefault();

                        // The decided detail is looked up with the same five key parts and stored
                        // in ViewState for the postback that saves.
                        _cysalinDecideDtl = new cysalinDecideDtlDAO().getData(Keys.cysalinYear, Keys.cysalinApplyNo, Keys.cysalinApplySeq, Keys.cysalinDecideNo, Keys.cysalinDecideSeq);
                    }
                }

                // Both rows start from the decided detail's payee and decided money, with the pass
                // mark set to Ｘ. The estimate-specific values below then overwrite the pass mark
                // and fill in the amount.
                if (_cysalinDecideDtl != null)
                {
                    //年中資料
                    labtsbPayeeName01.Text = Server.HtmlEncode(_cysalinDecideDtl.cysalinPayeeName);
                    labtsbPayeeName01.ToolTip = _cysalinDecideDtl.cysalinPayeeNo;
                    labtsbMoney01.Text = Server.HtmlEncode(DBConver.ToMoney(_cysalinDecideDtl.cysalinMoney));

                    labzalneRelype01.Text = "年中";
                    labtsbPassFlag01.Text = "Ｘ";

                    // The outlay-code list is bound with the detail's outlay year and code as
                    // parameters, and then the detail's current code is selected. The selection
                    // step expects that code to be among the bound items.
                    this.ODS_oulOutlayCode01.SelectParameters["codCodeVer"].DefaultValue = _cysalinDecideDtl.cysalinOutlayYear.ToString();
                    this.ODS_oulOutlayCode01.SelectParameters["oulOutlayCode"].DefaultValue = _cysalinDecideDtl.cysalinOutlayCode;
                    this.ODS_oulOutlayCode01.DataBind();
                    this.ddloulOutlayCode01.DataBind();
                    this.ddloulOutlayCode01.Items.FindByValue(_cysalinDecideDtl.cysalinOutlayCode).Selected = true;

                    //年底資料
                    labtsbPayeeName02.Text = Server.HtmlEncode(_cysalinDecideDtl.cysalinPayeeName);
                    labtsbPayeeName02.ToolTip = _cysalinDecideDtl.cysalinPayeeNo;
                    labtsbMoney02.Text = Server.HtmlEncode(DBConver.ToMoney(_cysalinDecideDtl.cysalinMoney));

                    labzalneRelype02.Text = "年底";
                    labtsbPassFlag02.Text = "Ｘ";

                    // The year-end row is bound in the same way as row 01. Both lists start on the
                    // detail's outlay code, whatever the saved estimates hold.
                    this.ODS_oulOutlayCode02.SelectParameters["codCodeVer"].DefaultValue = _cysalinDecideDtl.cysalinOutlayYear.ToString();
                    this.ODS_oulOutlayCode02.SelectParameters["oulOutlayCode"].DefaultValue = _cysalinDecideDtl.cysalinOutlayCode;
                    this.ODS_oulOutlayCode02.DataBind();
                    this.ddloulOutlayCode02.DataBind();
                    this.ddloulOutlayCode02.Items.FindByValue(_cysalinDecideDtl.cysalinOutlayCode).Selected = true;

                    //因採用修改帶入方式，若年中底皆有值，會執行兩次
                    if (_cysalinEstimate01 != null)
                    {
                        // N0 shows the amount with no decimals and with group separators. For
                        // example, 12345.6 becomes "12,346".
                        txttsbEstimateMoney01.Text = string.Format("{0:N0}", _cysalinEstimate01.cysalinEstimateMoney);
                        // A flag of "0" shows Ｘ and clears the checkbox. Any other value, null
                        // included, shows Ｏ and ticks it. SetControlsEnable later reads this label
                        // text.
                        labtsbPassFlag01.Text = (_cysalinEstimate01.cysalinPassFlag == "0") ? "Ｘ" : "Ｏ";
                        chkNo01.Checked = (_cysalinEstimate01.cysalinPassFlag == "0") ? false : true;
                    }
                    if (_cysalinEstimate02 != null)
                    {
                        txttsbEstimateMoney02.Text = string.Format("{0:N0}", _cysalinEstimate02.cysalinEstimateMoney);
                        labtsbPassFlag02.Text = (_cysalinEstimate02.cysalinPassFlag == "0") ? "Ｘ" : "Ｏ";
                        chkNo02.Checked = (_cysalinEstimate02.cysalinPassFlag == "0") ? false : true;
                    }
                }

                //設定各控制項Enabled屬性
                SetControlsEnable(
                        (this.FormStatus == PageFormStatus.Insert || this.FormStatus == PageFormStatus.Modify) ? true : false
                    );
                //設定各控制項visible屬性
                SetControlsVisible(
                        (this.FormStatus == PageFormStatus.Insert || this.FormStatus == PageFormStatus.Modify) ? true : false
                    );
            }
        }

        #region InitAllKeys - 初始化 Keys 參數
        /// <summary>
        /// 初始化 Keys 參數
        /// </summary>
        private void InitAllKeys()
        {
            // On postback the ViewState copy is kept. On the first request a non-empty "Keys"
            // query value replaces it through deserialization, and an empty one leaves the blank
            // view object in place.
            Keys = (Keys != null) ? Keys : new cysalinEstimateDAO.cysalinEstimateView();
            if (!IsPostBack)
            {
                string sKeys = QueryString.GetValue("Keys", true);
                if (!string.IsNullOrEmpty(sKeys)) Keys = sKeys.GetDeserializeData<cysalinEstimateDAO.cysalinEstimateView>();
            }
        }
        #endregion 初始化 Keys 參數

        #region SetControlsEnable - 設定控制項是否啟用 (isEnable = true)
        /// <summary>
        /// 設定控制項是否啟用 (isEnable = true)
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetControlsEnable(bool isEnable)
        {
            // The open-estimate setting is looked up for DefYear. If it is missing, the method
            // returns before any control is disabled or OpenType is written, so later reads of
            // ViewState["OpenType"] see whatever was stored before. When nothing was stored,
            // Convert.ToInt32 of null gives 0.
            cysalinOpenEstimateSetting itemOpenEstimate = new cysalinOpenEstimateSettingDAO().getData(DBConver.ToShort(DefYear));
            DateTime today = DateTime.Now.Date;
            if (itemOpenEstimate == null)
            {
                JavaScriptExt.Alert("請先至『估列開放設定』頁面設定相關資料。");
                return;
            }
            // Every editable control starts disabled, and at most one period row is enabled again
            // below. The outlay-code dropdowns are never enabled by this method.
            txttsbEstimateMoney01.Enabled = false;
            ddloulOutlayCode01.Enabled = false;
            chkNo01.Enabled = false;
            chkDel01.Enabled = false;
            txttsbEstimateMoney02.Enabled = false;
            ddloulOutlayCode02.Enabled = false;
            chkNo02.Enabled = false;
            chkDel02.Enabled = false;

            // OpenType 0 hides Save in SetControlsVisible, and btnSave_Click uses its value to
            // pick which row to check and save.
            ViewState["OpenType"] = 0;//0．不開放，1．期中，2．期末

            // Editing opens only when isEnable is true, the setting is "1" and today falls inside
            // the chosen window, with both ends inclusive. For example, with IsMidOrLast "0" and a
            // mid-year window from June 1 to June 30, a visit on June 30 enables row 01 and sets
            // OpenType to 1.
            if (isEnable && itemOpenEstimate.IsOpenEstimate == "1") //是否開放估列作業
            {
                switch (itemOpenEstimate.IsMidOrLast)
                {
                    case "0"://對應開放估列類型：期中或期末
                        if (itemOpenEstimate.cysalinMidYStart <= today &&
                            today <= itemOpenEstimate.cysalinMidYEnd
                        )
                        {
                            txttsbEstimateMoney01.Enabled = true;
                            chkNo01.Enabled = true;
                            chkDel01.Enabled = true;
                            ViewState["OpenType"] = 1;
                        }
                        break;
                    case "1"://對應開放估列類型：期中或期末
                        if (itemOpenEstimate.cysalinLastYStart <= today &&
                            today <= itemOpenEstimate.cysalinLastYEnd
                        )
                        {
                            txttsbEstimateMoney02.Enabled = true;
                            chkNo02.Enabled = true;
                            chkDel02.Enabled = true;
                            ViewState["OpenType"] = 2;
                        }
                        break;
                    default:
                        break;
                }
            }

            // For users whose Mod is not "2", a row that shows Ｏ (passed) loses its amount and
            // delete boxes again. Its pass checkbox stays as the switch above left it. The check
            // relies on Page_PreRender setting the pass labels before calling this method.
            if (Mod != "2") //修改權限
            {
                if (labtsbPassFlag01.Text == "Ｏ")
                {
                    txttsbEstimateMoney01.Enabled = false;
                    chkDel01.Enabled = false;
                }
                if (labtsbPassFlag02.Text == "Ｏ")
                {
                    txttsbEstimateMoney02.Enabled = false;
                    chkDel02.Enabled = false;
                }
            }
        }
        #endregion SetControlsEnable 設定控制項是否啟用 (isEnable = true)

        #region SetControlsVisible - 設定控制項是否顯示
        /// <summary>
        /// 設定控制項是否顯示
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetControlsVisible(bool isEnable)
        {
            if ((this.FormStatus == PageFormStatus.Insert || this.FormStatus == PageFormStatus.Modify))
            {
                // Save and Delete are shown first, and Save is hidden again below when no period
                // is open.
                this.Panel1.SetControlVisible("btnSave", true);
                this.Panel1.SetControlVisible("btnDelete", true);

                // For users whose Mod is not "2", the three edit cells are hidden.
                if (Mod != "2")
                {
                    editTd00.Visible = false;
                    editTd01.Visible = false;
                    editTd02.Visible = false;
                }

                // OpenType was written by SetControlsEnable, which Page_PreRender calls just
                // before this method. If no setting was stored, Convert.ToInt32 turns the missing
                // value into 0 and Save is hidden.
                int openType = Convert.ToInt32(ViewState["OpenType"]);
                if (openType == 0) this.Panel1.SetControlVisible("btnSave", false);
            }
        }
        #endregion SetControlsVisible 設定控制項是否顯示

        /// <summary>
        /// 儲存並檢查後續狀態的欄位
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region 變數宣告
            string errMsg = "";

            //取得開放類型
            int openType = Convert.ToInt32(ViewState["OpenType"]); //0．不開放，1．期中，2．期末
            #endregion 變數宣告

            #region 儲存資料
            // TransScope.Complete is called only after DataEdit returns no message. Every early
            // return and every caught exception leaves the scope without Complete, so any work
            // enlisted in it is rolled back when the using block disposes it.
            using (TransactionScope TransScope = new TransactionScope())
            {
                try
                {
                    // decideDtl is the ViewState copy from the first request, so these checks use
                    // the decided money and keys as they were when the page was opened.
                    cysalinDecideDtl decideDtl = _cysalinDecideDtl;

                    cysalinEstimate _cysalinEstimate = new cysalinEstimate();
                    // The existing estimate for the open period is chosen here. It is null when
                    // that period has no row yet, which DataEdit treats as an insert. With
                    // OpenType 0 the empty new object is kept.
                    if (openType == 1) _cysalinEstimate = _cysalinEstimate01;
                    if (openType == 2) _cysalinEstimate = _cysalinEstimate02;

                    #region 檢查
                    // When either delete box is ticked, all amount checks are skipped and DataEdit
                    // runs at once.
                    if (!(chkDel01.Checked || chkDel02.Checked))
                    {
                        #region 檢查估列總金額是否大於核定總金額
                        // The open period's typed amount must convert to more than zero. The other
                        // row's amount is not checked here.
                        if (openType == 1 && DBConver.ToInt(txttsbEstimateMoney01.Text) <= 0) { JavaScriptExt.Alert("請輸入估列金額！"); return; }
                        if (openType == 2 && DBConver.ToInt(txttsbEstimateMoney02.Text) <= 0) { JavaScriptExt.Alert("請輸入估列金額！"); return; }

                        // The total adds both rows' text, whatever the open period. For example,
                        // 30,000 in row 01 and 20,000 in row 02 give 50,000.
                        int estimateTotalMoney = DBConver.ToInt(txttsbEstimateMoney01.Text) + DBConver.ToInt(txttsbEstimateMoney02.Text);
                        int estOverAgainstMoney;
                        using (cysalinEstimateOverAgainstDAO _cysalinEstimateOverAgainstDAO = new cysalinEstimateOverAgainstDAO())
                        {
                            // This sums the offset money of all offset rows of type "0" for this
                            // decided detail. The year-end comparison below subtracts it from the
                            // total.
                            estOverAgainstMoney = DBConver.ToInt(_cysalinEstimateOverAgainstDAO.getList(
                                decideDtl.cysalinYear,
                                decideDtl.cysalinApplyNo,
                                decideDtl.cysalinApplySeq,
                                decideDtl.cysalinDecideNo,
                                decideDtl.cysalinDecideSeq
                                ).Where(x => x.zalneRelype == "0").Sum(x => x.cysalinEstiOverAgainstMoney));
                        }
                        int fee;
                        using (cysalinPayDtlDAO _cysalinPayDtlDAO = new cysalinPayDtlDAO())
                        {
                            // fee is first read for this single decided detail. The interest
                            // branch below replaces it with the amount for the whole application.
                            fee = _cysalinPayDtlDAO.getCysalinFee(
                                    decideDtl.cysalinYear,
                                    decideDtl.cysalinApplyNo,
                                    decideDtl.cysalinApplySeq,
                                    decideDtl.cysalinDecideNo,
                                    decideDtl.cysalinDecideSeq
                                );
                        }

                        cysalinApply itemApply = new cysalinApplyDAO().getData(
                            decideDtl.cysalinYear,
                            decideDtl.cysalinApplyNo
                            );
                        // When the application's IsInterest is "1", the total is limited by the
                        // application money less the fee for the whole application. For example,
                        // application money 100,000 and fee 60,000 give a limit of 40,000, so a
                        // total of 50,000 is rejected.
                        if (itemApply.IsInterest == "1")//預算是否有會計通知=是
                        {
                            using (cysalinPayDtlDAO _cysalinPayDtlDAO = new cysalinPayDtlDAO())
                            {
                                fee = _cysalinPayDtlDAO.getCysalinFee(
                                        decideDtl.cysalinYear,
                                        decideDtl.cysalinApplyNo
                                    );
                            }

                            if (estimateTotalMoney > (itemApply.cysalinMoney - fee))
                            {
                                JavaScriptExt.Alert("估列總金額(" + DBConver.ToMoney(estimateTotalMoney) + ")不得大於會簽餘額(" +
                                    DBConver.ToMoney(itemApply.cysalinMoney - fee) + ")！");
                                return;
                            }
                        }
                        else
                        {
                            // The deeper checks run only when the total exceeds the decided money
                            // less this detail's fee. For example, decided 100,000 and fee 20,000
                            // give 80,000, so a total of 90,000 goes on to the checks below.
                            if (estimateTotalMoney > (decideDtl.cysalinMoney - fee))
                            {
                                //年底可修改後的檢查方式和fun04.checkAppaly的方式相同，只判斷核定金額和所有已核定的估列
                                //但是因為年中會依照已估列金額判定，所以當年中日期未小於1/2時，條件需相同
                                if (_cysalinEstimate == null ||
                                    (_cysalinEstimate.cysalinEstimateDate != null &&
                                    _cysalinEstimate.cysalinEstimateDate > DBConver.ToDate(DefYear + "-01-02")))
                                {
                                    if(string.IsNullOrWhiteSpace(txttsbEstimateMoney02.Text))
                                    {
                                        if (DBConver.ToInt(estimateTotalMoney) > DBConver.ToInt(decideDtl.cysalinMoney))
                                        {
                                            JavaScriptExt.Alert("估列總金額(" + DBConver.ToMoney(estimateTotalMoney) + ")不得大於核定金額(" +
                                                DBConver.ToMoney(decideDtl.cysalinMoney) + ")！");
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (DBConver.ToInt(estimateTotalMoney - estOverAgainstMoney) > DBConver.ToInt(decideDtl.cysalinMoney))
                                        {
                                            JavaScriptExt.Alert("估列總金額(" + DBConver.ToMoney(estimateTotalMoney - estOverAgainstMoney) + ")不得大於核定金額(" +
                                                DBConver.ToMoney(decideDtl.cysalinMoney) + ")！");
                                            return;
                                        }
                                    }
                                }
                                
                                // This runs whenever the limit above was exceeded, even when the
                                // previous condition was false. The year-end amount alone must not
                                // exceed the decided money less the fee. For example, 50,000
                                // against 100,000 − 20,000 = 80,000 passes.
                                if (DBConver.ToInt(txttsbEstimateMoney02.Text) > DBConver.ToInt(decideDtl.cysalinMoney - fee))
                                {
                                    JavaScriptExt.Alert("年底估列金額(" + DBConver.ToMoney(txttsbEstimateMoney02.Text) + ")不得大於核定餘額(" +
                                                DBConver.ToMoney(decideDtl.cysalinMoney - fee) + ")！");
                                    return;
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion 檢查

                    // DataEdit writes and saves inside this scope. A non-empty message skips
                    // Complete and shows the alert instead.
                    errMsg = DataEdit(_cysalinEstimate, openType);

                    if (errMsg.Length == 0) { TransScope.Complete(); } else { JavaScriptExt.Alert(errMsg); return; }

                    // The transaction commits only when the using block disposes the completed
                    // scope, after this call.
                    this.PageCloseAndBack("資料更新成功！");
                }
                catch (Exception ex)
                {
                    // Exceptions from the checks or from DataEdit, such as text that
                    // Convert.ToDecimal cannot parse, end up here without Complete.
                    this.ShowErrorMsg("儲存", ex);
                }
            }
            #endregion 儲存資料
        }

        /// <summary>
        /// 更新資料庫，並回傳錯誤訊息
        /// </summary>
        /// <param name="_cysalinEstimate"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string DataEdit(cysalinEstimate _cysalinEstimate, int type)
        {
            string result = "";
            cysalinEstimateDAO EstimateData = new cysalinEstimateDAO();
            cysalinDecideDtlDAO _cysalinDecideDtlDAO = new cysalinDecideDtlDAO();
            cysalinDecideDtl dtl = _cysalinDecideDtl;

            // origDtl is read again through _cysalinDecideDtlDAO, and the changes below are
            // written to it. Only that DAO's Save sends them, and the ViewState copy dtl supplies
            // only keys and copied values.
            cysalinDecideDtl origDtl = _cysalinDecideDtlDAO.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq);

            // resultEsti receives at most one record, either the updated estimate or the inserted
            // one. A deletion adds nothing, so the budget checks at the end are then skipped.
            List<cysalinEstimate> resultEsti = new List<cysalinEstimate>();

            if (_cysalinEstimate != null)
            {
                // The estimate is read again by its full key, including its estimate number,
                // through EstimateData, whose Save is called at the end. The ViewState copy is
                // used only for the key.
                cysalinEstimate item = EstimateData.getData(
                    _cysalinEstimate.cysalinYear,
                    _cysalinEstimate.cysalinApplyNo,
                    _cysalinEstimate.cysalinApplySeq,
                    _cysalinEstimate.cysalinDecideNo,
                    _cysalinEstimate.cysalinDecideSeq,
                    _cysalinEstimate.cysalinEstimateNo);

                #region 刪除
                // A deletion is allowed only when the open period's delete box is ticked and no
                // pay-offset row points at this estimate. Otherwise the message is added and
                // nothing is deleted.
                if ((type == 1 && chkDel01.Checked) || (type == 2 && chkDel02.Checked) )
                {
                    cysalinPayOffset payOffset = new cysalinPayOffsetDAO().getData(
                        item.cysalinYear,
                        item.cysalinApplyNo,
                        item.cysalinApplySeq,
                        item.cysalinDecideNo,
                        item.cysalinDecideSeq,
                        item.cysalinEstimateNo);
                    if (payOffset == null)
                    {
                        EstimateData.Del(item);
                    }
                    else
                    {
                        result += "已有沖銷估列資料，無法刪除！" + Environment.NewLine;
                    }
                }
                #endregion 刪除
                #region 修改
                else
                {
                    #region 修改自填類型的會計通知
                    // For applications that have the interest flag, the decided money is rewritten
                    // as fee + the amount typed for this period + the stored amount of the other
                    // period. For example, 10,000 + 30,000 + 25,000 = 65,000.
                    if (new cysalinApplyDAO().checkIsInterest(dtl.cysalinYear, dtl.cysalinApplyNo))
                    {
                        cysalinEstimate itemOther = new cysalinEstimate();
                        int saveNum = 0;
                        int fee = new cysalinPayDtlDAO().getCysalinFee(
                                    dtl.cysalinYear,
                                    dtl.cysalinApplyNo,
                                    dtl.cysalinApplySeq,
                                    dtl.cysalinDecideNo,
                                    dtl.cysalinDecideSeq
                                );
                        if (type == 1)
                        {
                            // For the mid-year row, the other period is fetched with estimate
                            // number "1", and for the year-end row with "0". This mirrors the
                            // numbering the insert path uses to look up each period.
                            itemOther = EstimateData.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq, "1");
                            saveNum = DBConver.ToInt(txttsbEstimateMoney01.Text);
                            if (itemOther != null) saveNum += DBConver.ToInt(itemOther.cysalinEstimateMoney);
                        }
                        else
                        {
                            itemOther = EstimateData.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq, "0");
                            saveNum = DBConver.ToInt(txttsbEstimateMoney02.Text);
                            if (itemOther != null) saveNum += DBConver.ToInt(itemOther.cysalinEstimateMoney);
                        }

                        origDtl.cysalinMoney = fee + saveNum;
                    }
                    #endregion
                    #region 儲存
                    // The payee and plan are always copied again from the decided detail, so edits
                    // there reach the estimate on its next save.
                    item.cysalinModifyDTime = DateTime.Now;
                    item.cysalinModifyUser = UserName;
                    item.cysalinPayeeNo = dtl.cysalinPayeeNo;
                    item.cysalinPayeeName = dtl.cysalinPayeeName;
                    item.cysalinPlanCode = dtl.cysalinPlanCode;

                    switch (type)
                    {
                        case 1:
                            // The chosen outlay code is written both to the estimate and to the
                            // decided detail.
                            origDtl.cysalinOutlayCode = ddloulOutlayCode01.SelectedValue;
                            item.cysalinOutlayCode = ddloulOutlayCode01.SelectedValue;
                            // Convert.ToDecimal accepts text with group separators under the
                            // current culture. Blank text throws, and btnSave_Click's catch
                            // reports it.
                            item.cysalinEstimateMoney = Convert.ToDecimal(txttsbEstimateMoney01.Text);
                            // A ticked pass box stamps today's date and the user with flag "1".
                            // Clearing it removes both and sets "0".
                            if (chkNo01.Checked)
                            {
                                item.cysalinPassDTime = DateTime.Now.Date;
                                item.cysalinPassUser = UserName;
                                item.cysalinPassFlag = "1";
                            }
                            else
                            {
                                item.cysalinPassDTime = null;
                                item.cysalinPassUser = null;
                                item.cysalinPassFlag = "0";
                            }
                            break;
                        case 2:
                            origDtl.cysalinOutlayCode = ddloulOutlayCode02.SelectedValue;
                            item.cysalinOutlayCode = ddloulOutlayCode02.SelectedValue;
                            item.cysalinEstimateMoney = Convert.ToDecimal(txttsbEstimateMoney02.Text);
                            item.cysalinPassFlag = (chkNo02.Checked) ? "1" : "0";
                            if (chkNo02.Checked)
                            {
                                item.cysalinPassDTime = DateTime.Now.Date;
                                item.cysalinPassUser = UserName;
                                item.cysalinPassFlag = "1";
                            }
                            else
                            {
                                item.cysalinPassDTime = null;
                                item.cysalinPassUser = null;
                                item.cysalinPassFlag = "0";
                            }
                            break;
                    }

                    resultEsti.Add(item);
                    #endregion
                }
                #endregion
            }
            else
            {
                // The existing row is looked up with (type - 1) as the estimate number, so type 1
                // looks for "0" and type 2 looks for "1". An insert happens only when no row is
                // found and the delete box is clear. A found row yields the message below, and a
                // missing row with delete ticked does nothing.
                cysalinEstimate item = EstimateData.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq, (type - 1).ToString());
                if ((item == null && type == 1 && chkDel01.Checked == false) || (item == null && type == 2 && chkDel02.Checked == false))
                {
                    #region 自填類型的會計通知
                    if (new cysalinApplyDAO().checkIsInterest(dtl.cysalinYear, dtl.cysalinApplyNo))
                    {
                        int saveNum = 0;
                        int fee = new cysalinPayDtlDAO().getCysalinFee(
                                    dtl.cysalinYear,
                                    dtl.cysalinApplyNo,
                                    dtl.cysalinApplySeq,
                                    dtl.cysalinDecideNo,
                                    dtl.cysalinDecideSeq
                                );
                        if (type == 1)
                        {
                            // item is reused here for the other period's row. It feeds only
                            // saveNum and is not used again after this block.
                            item = EstimateData.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq, "1");
                            saveNum = DBConver.ToInt(txttsbEstimateMoney01.Text);
                            if (item != null) saveNum += DBConver.ToInt(item.cysalinEstimateMoney);
                        }
                        else
                        {
                            item = EstimateData.getData(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq, "0");
                            saveNum = DBConver.ToInt(txttsbEstimateMoney02.Text);
                            if (item != null) saveNum += DBConver.ToInt(item.cysalinEstimateMoney);
                        }

                        origDtl.cysalinMoney = fee + saveNum;
                    }
                    #endregion

                    #region 儲存
                    cysalinEstimate newData = new cysalinEstimate();

                    newData.cysalinYear = dtl.cysalinYear;
                    // The new estimate number comes from the DAO for these five key parts. The
                    // copied fields below tie the row to the same budget, payee and plan as the
                    // decided detail.
                    newData.cysalinEstimateNo = EstimateData.getNewEstimateNo(dtl.cysalinYear, dtl.cysalinApplyNo, dtl.cysalinApplySeq, dtl.cysalinDecideNo, dtl.cysalinDecideSeq);
                    newData.cysalinApplyNo = dtl.cysalinApplyNo;
                    newData.cysalinApplySeq = dtl.cysalinApplySeq;
                    newData.cysalinDecideNo = dtl.cysalinDecideNo;
                    newData.cysalinDecideSeq = dtl.cysalinDecideSeq;
                    newData.cysalinBgtKind = dtl.cysalinBgtKind;
                    newData.cysalinBgtYear = dtl.cysalinBgtYear;
                    newData.cysalinBgtMonth = dtl.cysalinBgtMonth;
                    newData.cysalinPayeeNo = dtl.cysalinPayeeNo;
                    newData.cysalinPayeeName = dtl.cysalinPayeeName;
                    newData.cysalinPlanCode = dtl.cysalinPlanCode;
                    newData.cysalinOutlayYear = dtl.cysalinOutlayYear;
                    newData.cysalinBgtSourceCode = dtl.cysalinBgtSourceCode;
                    newData.cysalinAccKind = dtl.cysalinAccKind;
                    newData.cysalinBizCode = dtl.cysalinBizCode;
                    newData.cysalinCreateDTime = DateTime.Now;
                    newData.cysalinCreateUser = UserName;
                    newData.cysalinModifyDTime = DateTime.Now;
                    newData.cysalinModifyUser = UserName;
                    newData.cysalinBgtDepCode = dtl.cysalinBgtDepCode;

                    switch (type)
                    {
                        case 1:
                            newData.zalneRelype = "0";
                            origDtl.cysalinOutlayCode = ddloulOutlayCode01.SelectedValue;
                            newData.cysalinOutlayCode = ddloulOutlayCode01.SelectedValue;
                            newData.cysalinEstimateMoney = Convert.ToDecimal(txttsbEstimateMoney01.Text);
                            // The estimate date is fixed to June 30 of the year built from DefYear
                            // plus 1911. When passed, the pass date is that same day, not today as
                            // in the update path.
                            newData.cysalinEstimateDate = Convert.ToDateTime((DefYear + 1911) + "/6/30");
                            if (chkNo01.Checked)
                            {
                                newData.cysalinPassDTime = Convert.ToDateTime((DefYear + 1911) + "/6/30");
                                newData.cysalinPassUser = UserName;
                                newData.cysalinPassFlag = "1";
                            }
                            else
                            {
                                newData.cysalinPassDTime = null;
                                newData.cysalinPassUser = null;
                                newData.cysalinPassFlag = "0";
                            }
                            break;
                        case 2:
                            // Type "1" marks the year-end estimate, which Page_PreRender loads
                            // into _cysalinEstimate02 on the next visit.
                            newData.zalneRelype = "1";
                            origDtl.cysalinOutlayCode = ddloulOutlayCode02.SelectedValue;
                            newData.cysalinOutlayCode = ddloulOutlayCode02.SelectedValue;
                            newData.cysalinEstimateMoney = Convert.ToDecimal(txttsbEstimateMoney02.Text);
                            newData.cysalinEstimateDate = Convert.ToDateTime((DefYear + 1911) + "/12/31");
                            if (chkNo02.Checked)
                            {
                                newData.cysalinPassDTime = Convert.ToDateTime((DefYear + 1911) + "/12/31");
                                newData.cysalinPassUser = UserName;
                                newData.cysalinPassFlag = "1";
                            }
                            else
                            {
                                newData.cysalinPassDTime = null;
                                newData.cysalinPassUser = null;
                                newData.cysalinPassFlag = "0";
                            }
                            break;
                        default:
                            break;
                    }

                    // The new row is added before Save so that both DAOs write in the same pass
                    // below.
                    EstimateData.Add(newData);
                    resultEsti.Add(newData);
                    #endregion
                }
                else if (item != null)
                {
                    result += "此筆資料已存在，無法新增！" + Environment.NewLine;
                }
            }
            // Both DAOs are saved even when result holds a message. In that case btnSave_Click
            // does not complete the transaction.
            EstimateData.Save();
            EstimateData.Dispose();
            _cysalinDecideDtlDAO.Save();
            _cysalinDecideDtlDAO.Dispose();

            if (resultEsti.Count() > 0)
            {
                //是否進行預算檢查
                string bCheckOverBudget = ConfigurationManager.AppSettings["CheckOverBudget"].ToString();
                if (bCheckOverBudget == "1")
                {
                    cysalinEstimate _estimation = resultEsti.FirstOrDefault();
                    // The first check covers the whole application with no outlay prefix, using
                    // the only record in resultEsti.
                    fun04.checkAppaly(
                        _estimation.cysalinYear,
                        _estimation.cysalinPlanCode,
                        _estimation.cysalinOutlayYear,
                        _estimation.cysalinApplyNo,
                        Keys.cysalinApplyWordNum
                        );

                    // No two of these prefixes can both match one code, so the single record
                    // triggers at most one prefix check. For example, code "2461" matches only
                    // "246".
                    string[] outlayCodeGroup = { "72", "51", "244", "246", "232", "1", "291", "28Y" };
                    foreach (var outlayCodePrefix in outlayCodeGroup)
                    {
                        var dataCysalinEstimate = resultEsti.Where(x => x.cysalinOutlayCode.StartsWith(outlayCodePrefix)).FirstOrDefault();
                        if (dataCysalinEstimate != null)
                        {
                            fun04.checkAppaly(
                                dataCysalinEstimate.cysalinYear,
                                dataCysalinEstimate.cysalinPlanCode,
                                dataCysalinEstimate.cysalinOutlayYear,
                                dataCysalinEstimate.cysalinApplyNo,
                                Keys.cysalinApplyWordNum,
                                outlayCodePrefix);
                        }
                    }
                }
            }
            return result;
        }
    }
}
