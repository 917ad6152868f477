using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace MyLibrary.Plugin
{
    public static class PluginExt
    {
        /// <summary>
        /// 取值，沒有此 key 時為空字串；isTrim 時去除前後空白
        /// </summary>
        public static string GetValue(this Dictionary<string, string> dict, string key, bool isTrim)
        {
            string value = DictionaryExt.GetValue(dict, key);
            return isTrim ? value.Trim() : value;
        }

        /// <summary>
        /// JSON 文字還原為物件
        /// </summary>
        public static T GetDeserializeData<T>(this string data)
        {
            return new JavaScriptSerializer().Deserialize<T>(data);
        }

        /// <summary>
        /// 設定子控制項是否顯示，找不到此 id 時不變
        /// </summary>
        public static void SetControlVisible(this Control ctrl, string id, bool visible)
        {
            Control child = ctrl.FindControl(id);
            if (child != null) child.Visible = visible;
        }
    }
}
