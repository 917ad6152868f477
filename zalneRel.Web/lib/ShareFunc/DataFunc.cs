using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Core.BaseForm;

namespace ShareFunc
{
    /// <summary>
    /// 查詢區塊：控制項 (TextBox、DropDownList) 與查詢條件的對應，條件的 key 為控制項 id 去掉前綴
    /// (txttsbPayeeName 為 tsbPayeeName)
    /// </summary>
    public static class DataFunc
    {
        private const string WorkUnitKey = "tsbWorkUnitNo";

        private static IEnumerable<WebControl> SearchCtrls(ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl is TextBox || ctrl is DropDownList) yield return (WebControl)ctrl;
                foreach (WebControl child in SearchCtrls(ctrl.Controls)) yield return child;
            }
        }

        private static string Key(Control ctrl)
        {
            return ctrl.ID.Substring(3);
        }

        /// <summary>
        /// 由資料來源 (DataSourceID) 取得項目的下拉選單，在讀寫之前先完成繫結
        /// </summary>
        private static DropDownList Bound(DropDownList ddl)
        {
            string boundKey = "DataFunc.Bound:" + ddl.UniqueID;
            if (!string.IsNullOrEmpty(ddl.DataSourceID) && !ddl.Page.IsPostBack && HttpContext.Current.Items[boundKey] == null)
            {
                ddl.DataBind();
                HttpContext.Current.Items[boundKey] = true;
            }
            return ddl;
        }

        private static string GetCtrlValue(WebControl ctrl)
        {
            return (ctrl is TextBox) ? ((TextBox)ctrl).Text.Trim() : Bound((DropDownList)ctrl).SelectedValue;
        }

        private static void SetCtrlValue(WebControl ctrl, string value)
        {
            if (ctrl is TextBox) { ((TextBox)ctrl).Text = value; return; }
            DropDownList ddl = Bound((DropDownList)ctrl);
            ListItem item = ddl.Items.FindByValue(value ?? "");
            if (item == null) return;
            ddl.ClearSelection();
            item.Selected = true;
        }

        /// <summary>
        /// 查詢區塊的值與登入年度 (tsbYear) 存入查詢條件；權限不是 "2" 者只能查詢自己的單位
        /// </summary>
        public static void SetSearchValue(Dictionary<string, string> searchValue, Panel panel, string defYear)
        {
            var page = panel.Page as basePage;
            bool unitLocked = page != null && page.Mod != "2";
            foreach (WebControl ctrl in SearchCtrls(panel.Controls))
            {
                bool ownUnit = unitLocked && Key(ctrl) == WorkUnitKey;
                if (ownUnit) SetCtrlValue(ctrl, page.UnitNo);
                searchValue[Key(ctrl)] = ownUnit ? page.UnitNo : GetCtrlValue(ctrl);
            }
            searchValue["tsbYear"] = defYear;
        }

        /// <summary>
        /// 查詢條件填回查詢區塊
        /// </summary>
        public static void SetSearchCtrls(ControlCollection controls, Dictionary<string, string> searchValue)
        {
            foreach (WebControl ctrl in SearchCtrls(controls))
            {
                string value;
                if (searchValue.TryGetValue(Key(ctrl), out value)) SetCtrlValue(ctrl, value);
            }
        }

        /// <summary>
        /// 清除查詢條件：單位回到預設 (權限 "2" 為全部，其餘為自己的單位)；年度不在查詢區塊內，由 SetSearchValue 帶入
        /// </summary>
        public static void ClearCtrlsData(ControlCollection controls, int year, string unitNo, string mod)
        {
            foreach (WebControl ctrl in SearchCtrls(controls))
            {
                string key = Key(ctrl);
                if (key == WorkUnitKey) SetCtrlValue(ctrl, mod == "2" ? "" : unitNo);
                else if (ctrl is TextBox) SetCtrlValue(ctrl, "");
                else ((DropDownList)ctrl).SelectedIndex = 0;
            }
        }
    }

    public static class TmbmFunc
    {
        /// <summary>
        /// 計畫代碼下拉選單 (codPlanCode、codPlanName 欄位)；hasAllItem 時第一項為空值的全部
        /// </summary>
        public static void BindPlanDDL(DropDownList ddl, DataTable table, string selectedValue, string allItemText, bool hasAllItem)
        {
            ddl.Items.Clear();
            if (hasAllItem) ddl.Items.Add(new ListItem(allItemText, ""));
            foreach (DataRow row in table.Rows)
                ddl.Items.Add(new ListItem(row["codPlanCode"] + " " + row["codPlanName"], row["codPlanCode"].ToString()));
            ListItem item = ddl.Items.FindByValue(selectedValue);
            if (item != null) item.Selected = true;
        }
    }
}
