using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    /// <summary>
    /// 設定檔
    /// </summary>
    public static class ConfigExt
    {
        /// <summary>
        /// appSettings 的值
        /// </summary>
        public static string GetAppConfig(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }

    public static class DictionaryExt
    {
        /// <summary>
        /// 取值，沒有此 key 時為空字串
        /// </summary>
        public static string GetValue(Dictionary<string, string> dict, string key)
        {
            string value;
            return (dict != null && dict.TryGetValue(key, out value) && value != null) ? value : "";
        }
    }

    public static class JavaScriptExt
    {
        /// <summary>
        /// 在目前頁面輸出時顯示訊息
        /// </summary>
        public static void Alert(string msg)
        {
            Page page = (Page)HttpContext.Current.Handler;
            page.ClientScript.RegisterStartupScript(typeof(JavaScriptExt), Guid.NewGuid().ToString(),
                "alert(" + HttpUtility.JavaScriptStringEncode(msg, true) + ");", true);
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// 物件清單轉為 DataTable，每個屬性一個欄位
        /// </summary>
        public static DataTable ModelToDT<T>(this IEnumerable<T> list)
        {
            var table = new DataTable(typeof(T).Name);
            var props = typeof(T).GetProperties();
            foreach (var prop in props)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (var item in list)
            {
                DataRow row = table.NewRow();
                foreach (var prop in props) row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 設定資料列中控制項的文字
        /// </summary>
        public static void SetControlValue(this GridViewRow row, string id, string text)
        {
            Control ctrl = row.FindControl(id);
            if (ctrl is ITextControl) ((ITextControl)ctrl).Text = text;
            else if (ctrl is IButtonControl) ((IButtonControl)ctrl).Text = text;
        }

        /// <summary>
        /// 資料列的提示文字 (列表頁的前端程式以此為資料列的 key)
        /// </summary>
        public static void SetControlToolTip(this GridViewRow row, string text)
        {
            row.ToolTip = text;
        }
    }
}
