/*
 * Gives list and edit pages one base: login data read from the session, a case-insensitive copy of
 * the query string, per-page search criteria kept in the session, the form mode parsed from
 * FormStatus, and two message helpers built on JavaScriptExt. List pages store criteria in
 * SearchValue so paging and the return through PageCloseAndBack's WIN=1 link can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Core.Model;
using MyLibrary;

namespace Core.BaseForm
{
    /// <summary>
    /// 編輯頁的表單狀態 (查詢字串 FormStatus)
    /// </summary>
    public enum PageFormStatus
    {
        Insert,
        Modify
    }

    /// <summary>
    /// 頁面基底：登入者資料、查詢字串、查詢條件、分頁與訊息
    /// </summary>
    public class basePage : Page
    {
        /// <summary>
        /// 使用者在此單元的權限，存在頁面的 ViewState
        /// </summary>
        public string Mod
        {
            // ViewState keeps it across post-backs of the same page only; a fresh GET starts with
            // null.
            get { return ViewState["Mod"] as string; }
            set { ViewState["Mod"] = value; }
        }

        //登入者資料，由登入時存入 Session
        public string UserNo { get { return Session["UserNo"] as string; } }
        public string UserName { get { return Session["UserName"] as string; } }
        public string UnitNo { get { return Session["UnitNo"] as string; } }
        /// <summary>
        /// 登入年度 (民國年)
        /// </summary>
        public int DefYear { get { return DBConver.ToInt(Session["DefYear"]); } }

        /// <summary>
        /// 查詢字串
        /// </summary>
        public Dictionary<string, string> QueryString
        {
            get
            {
                // Rebuilt on every get. Keys compare ignoring case, and the null key ASP.NET gives
                // a value without a name is skipped.
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string key in Request.QueryString.AllKeys)
                    if (key != null) result[key] = Request.QueryString[key];
                return result;
            }
        }

        /// <summary>
        /// 本頁最後一次的查詢條件，存在 Session，換頁及由編輯頁返回時沿用
        /// </summary>
        public Dictionary<string, string> SearchValue
        {
            get
            {
                // Keyed by request path, so each page keeps its own criteria. It is created empty
                // on first use and stored, so changes to the returned dictionary persist in the
                // session.
                string key = "SearchValue:" + Request.Path;
                var result = Session[key] as Dictionary<string, string>;
                if (result == null) Session[key] = result = new Dictionary<string, string>();
                return result;
            }
        }

        public PageBar PageBar { get; set; }

        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus status;
                // On a missing or unknown value TryParse leaves the default, Insert; matching
                // ignores case.
                Enum.TryParse(Request.QueryString["FormStatus"], true, out status);
                return status;
            }
        }

        /// <summary>
        /// 顯示執行某動作時發生的錯誤
        /// </summary>
        public void ShowErrorMsg(string action, Exception ex)
        {
            // The message joins the action, a failure suffix and the exception text.
            JavaScriptExt.Alert(action + "失敗：" + ex.Message);
        }

        /// <summary>
        /// 顯示訊息後回到列表頁，並沿用列表頁的查詢條件
        /// </summary>
        public void PageCloseAndBack(string msg)
        {
            // MenuID is URL-encoded into the list URL, and WIN=1 is added for the list page.
            string url = "Default.aspx?MenuID=" + HttpUtility.UrlEncode(Request.QueryString["MenuID"]) + "&WIN=1";
            JavaScriptExt.Alert(msg);
            // The URL goes in as a quoted JavaScript string literal.
            ClientScript.RegisterStartupScript(typeof(basePage), "back",
                "location.href=" + HttpUtility.JavaScriptStringEncode(url, true) + ";", true);
        }
    }
}
