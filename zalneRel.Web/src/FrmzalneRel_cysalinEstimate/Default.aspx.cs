/*
 * Lists cysalin estimate records in a paged grid for the menu named in the query string.
 * Page_PreRender checks the user's right to that menu through checkMenu on every request and stops
 * the response when no right comes back. On the first load it fills the plan-code list, restores
 * or clears the saved search, builds PageBar from config and query string, then calls ReLoad.
 * ReLoad turns the search panel into SearchValue, binds one page and writes the paging state onto
 * divPagination. Each bound row gets a select link that reloads the page with its row and page
 * index, plus payment and estimate columns.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Core.Model;
using ShareFunc;
using MyLibrary;
using ShareTable.DAO;
using Core.BaseForm;

namespace zalneRel.Web.FrmzalneRel_cysalinEstimate
{
    public partial class Default : basePage
    {
        protected void Page_PreRender(object o, EventArgs e)
        {
            // MenuID is read on postbacks too, so the permission check runs on every request, not
            // just the first.
            string MenuID = this.Request.QueryString["MenuID"];
            using (sysMenuBaseDAO DAO = new sysMenuBaseDAO())
            {
                Mod = DAO.checkMenu(MenuID, UserNo);
            }
            if (string.IsNullOrWhiteSpace(Mod))
            {
                ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
                // Response.End stops page processing here, so nothing is bound for a user without
                // the right.
                Response.End();
                return;
            }
            else
            {
                hdfMenuID.Value = MenuID;
            }
            // On postback the grid and paging are not rebuilt here; btnSearch_Click calls ReLoad
            // itself.
            if (!IsPostBack)
            {
                using (codPlanCodeDAO DAO = new codPlanCodeDAO())
                {
                    var ds = DAO.getList(DBConver.ToShort(DefYear)).ModelToDT();
                    TmbmFunc.BindPlanDDL(ddltsbPlanCode, ds, "", "", true);
                }

                #region 查詢判斷
                // The select links built in RowDataBound carry pageIndex, so following one puts
                // the saved SearchValue back into the panel. Any other entry without "WIN" or
                // "pageIndex" in the query starts with an empty search.
                if (Request.Url.Query.IndexOf("WIN") > -1 || Request.Url.Query.IndexOf("pageIndex") > -1)
                {
                    DataFunc.SetSearchCtrls(pnlSearch.Controls, SearchValue);
                }
                else
                {
                    SearchValue.Clear();
                }

                #endregion 查詢判斷

                #region 岔頁控制
                // PageIndex and SelectedIndex come from the query string, while ItemsCount is read
                // back from the attribute ReLoad wrote on the previous render.
                PageBar = new PageBar
                {
                    PageSize = DBConver.ToInt(ConfigExt.GetAppConfig("PageSize")),
                    PageIndex = DBConver.ToInt(DictionaryExt.GetValue(QueryString, "pageIndex")),
                    ItemsCount = DBConver.ToInt(divPagination.Attributes["ItemsCount"]),
                    SelectedIndex = DBConver.ToInt(DictionaryExt.GetValue(QueryString, "selectedIndex"))
                };
                #endregion 岔頁控制
                ReLoad();
                // Only Mod "2" lets the user pick another work unit; every other value locks the
                // list.
                if (Mod.Equals("2"))
                    ddltsbWorkUnitNo.Enabled = true;
                else
                    ddltsbWorkUnitNo.Enabled = false;
            }
        }
        /// <summary>
        /// 資料重整
        /// </summary>
        public void ReLoad()
        {
            #region 查詢
            int itemsCount = 0;
            // SearchValue is refreshed from the panel before the query so the fetch uses the
            // current criteria with DefYear.
            DataFunc.SetSearchValue(SearchValue, pnlSearch,DefYear.ToString());
            using (cysalinEstimateDAO obj = new cysalinEstimateDAO())
            {
                // get_List returns only the requested page and reports the total row count through
                // itemsCount.
                var ds = obj.get_List(SearchValue, PageBar.PageIndex, PageBar.PageSize, out itemsCount);
                GridView1.DataSource = ds; GridView1.DataBind();
            }
            #endregion 查詢

            #region 岔頁控制
            // The attributes feed the pager; for example PageIndex 2, PageSize 10 and ItemsCount
            // 35 describe the third of four pages.
            PageBar.ItemsCount = itemsCount;
            divPagination.Attributes.Add("PageIndex", PageBar.PageIndex.ToString());
            divPagination.Attributes.Add("PageSize", PageBar.PageSize.ToString());
            divPagination.Attributes.Add("ItemsCount", PageBar.ItemsCount.ToString());
            divPagination.Attributes.Add("SelectedIndex", PageBar.SelectedIndex.ToString());
            #endregion 岔頁控制
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            GridViewRow row = e.Row;

            // DataItem is null for header and footer rows, so rowView is only used inside the
            // DataRow branch.
            var rowView = row.DataItem as cysalinEstimateDAO.cysalinEstimateView ;

            if (row.RowType == DataControlRowType.DataRow)
            {
                if ((row.RowState & DataControlRowState.Selected) == DataControlRowState.Selected)
                {
                    row.SetControlValue("hlkSelect", "V");
                }

                var hlkSelect = (row.FindControl("hlkSelect") as LinkButton);

                //連結設定
                string url = Request.Url.LocalPath;
                // For row 3 on page 2 this gives ?MenuID=...&selectedIndex=3&pageIndex=2;
                // selectedIndex counts rows within the page, not across all pages.
                url = string.Format("{0}?MenuID={1}&selectedIndex={2}&pageIndex={3}"
                , url
                , DictionaryExt.GetValue(QueryString, "MenuID")
                , row.RowIndex
                , PageBar.PageIndex
                );

                hlkSelect.PostBackUrl = url;
                if (PageBar.SelectedIndex == row.RowIndex)
                {
                    hlkSelect.Text = "V";
                }
                //撥款總額
                var lbltsbPayMoney = (row.FindControl("lbltsbPayMoney") as Label);
                // This runs once per data row, so one page issues a separate money query for each
                // row it shows. A null cysalinDecideSeq makes the int cast throw.
                int money = Convert.ToInt32(new cysalinEstimateDAO().getMoney(rowView.cysalinYear, rowView.cysalinApplyNo, rowView.cysalinApplySeq, rowView.cysalinDecideNo, (int)rowView.cysalinDecideSeq));
                lbltsbPayMoney.Text = DBConver.ToMoney(money);

                var lbltsbEstimateMoney = (row.FindControl("lbltsbEstimateMoney") as Label);
                var lbltsbPassFlag = (row.FindControl("lbltsbPassFlag") as Label);
                // Fetches the estimates that share the row's five-part key.
                var ltsbEstimate = new cysalinEstimateDAO().getList(rowView.cysalinYear, rowView.cysalinApplyNo, rowView.cysalinApplySeq, rowView.cysalinDecideNo, (int)rowView.cysalinDecideSeq);

                // With one estimate, zalneRelype "0" shows 中 and any other value shows 底. With
                // two, the first is labelled 中 and the second 底 by position alone. Counts of zero
                // or above two leave both labels unchanged.
                switch (ltsbEstimate.Count)
                {
                    case 1:
                        var estimateType = ltsbEstimate[0].zalneRelype == "0" ? "中" : "底";
                        lbltsbEstimateMoney.Text = estimateType + "：" + DBConver.ToMoney(ltsbEstimate[0].cysalinEstimateMoney);
                        lbltsbEstimateMoney.ToolTip = DBConver.ToRocDate(ltsbEstimate[0].cysalinEstimateDate);
                        lbltsbPassFlag.Text = estimateType + "：" + (ltsbEstimate[0].cysalinPassFlag == "1" ? "Ｏ" : "Ｘ");
                        break;
                    case 2:
                        lbltsbEstimateMoney.Text = "中：" + DBConver.ToMoney(ltsbEstimate[0].cysalinEstimateMoney) + "<br/>底：" + DBConver.ToMoney(ltsbEstimate[1].cysalinEstimateMoney);
                        lbltsbEstimateMoney.ToolTip = DBConver.ToRocDate(ltsbEstimate[0].cysalinEstimateDate) + "<br/>" + DBConver.ToRocDate(ltsbEstimate[1].cysalinEstimateDate);
                        lbltsbPassFlag.Text = "中：" + (ltsbEstimate[0].cysalinPassFlag == "1" ? "Ｏ" : "Ｘ") + "<br/>底：" + (ltsbEstimate[1].cysalinPassFlag == "1" ? "Ｏ" : "Ｘ");
                        break;
                }


                //Tooltip

                string key = rowView.cysalinYear + "_" + rowView.cysalinApplyNo + "_" + rowView.cysalinApplySeq + "_" + rowView.cysalinDecideNo + "_" + rowView.cysalinDecideSeq + "_" + rowView.cysalinApplyWordNum;
                // The tooltip key joins six fields with underscores, for example
                // 113_A01_1_D01_2_W9.
                row.SetControlToolTip(key);
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {

                ddltsbPlanCode.DataBind();
                // A new search returns to page 0 with row 0 selected; ReLoad fills in ItemsCount.
                PageBar = new PageBar
                {
                    PageIndex = 0,
                    SelectedIndex = 0,
                    PageSize = DBConver.ToInt(ConfigExt.GetAppConfig("PageSize"))
                };
                ReLoad();
            }
            catch (Exception ex)
            {
                ShowErrorMsg("查詢", ex);
            }
        }
        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            // Resets the panel to its defaults for this year, unit and right, but does not reload,
            // so the grid keeps its rows until the next search.
            DataFunc.ClearCtrlsData(pnlSearch.Controls, DefYear, UnitNo, Mod);
        }

        #region ReviseSelectedRow

        /// <summary>
        /// 修正選取的資料行
        /// </summary>

        protected void hlkSelect_Click(object sender, EventArgs e)
        {
            int selectedIndex = DBConver.ToInt(QueryString["selectedIndex"]);

            // Every row on the page is relabelled: the row matching selectedIndex shows V and the
            // rest show 選取.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                var hlkSelect = (GridView1.Rows[i].FindControl("hlkSelect") as LinkButton);
                if (selectedIndex == i) hlkSelect.Text = "V";
                else hlkSelect.Text = "選取";
            }
        }
        #endregion ReviseSelectedRow
    }
}
