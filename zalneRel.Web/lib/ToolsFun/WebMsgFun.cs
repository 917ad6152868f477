/*
 * Writes an alert script straight into the current HTTP response.
 */
using System.Web;

namespace ToolsFun
{
    public static class WebMsgFun
    {
        /// <summary>
        /// 立即在回應中寫出訊息 (呼叫端隨後結束回應)
        /// </summary>
        public static void Show(string msg)
        {
            // Encoding with quotes keeps the message a valid JavaScript string literal.
            HttpContext.Current.Response.Write("<script>alert(" + HttpUtility.JavaScriptStringEncode(msg, true) + ");</script>");
        }
    }
}
