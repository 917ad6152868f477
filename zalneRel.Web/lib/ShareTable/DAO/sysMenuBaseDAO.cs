/*
 * Reads the permission code a user holds for one menu.
 */
using System;
using ShareTable;

namespace ShareTable.DAO
{
    /// <summary>
    /// 單元 (選單) 與使用者權限
    /// </summary>
    public class sysMenuBaseDAO : BaseDAO
    {
        /// <summary>
        /// 使用者在此單元的權限 ("1" 可查詢、修改未核定資料，"2" 另可核定及選擇各單位)，沒有權限時為空字串
        /// </summary>
        public string checkMenu(string menuID, string userNo)
        {
            // Convert.ToString yields an empty string when the query result is null, matching the
            // no-permission case.
            return Convert.ToString(Scalar("SELECT U.sysMod FROM sysMenuBase M JOIN sysMenuUser U ON U.sysMenuID = M.sysMenuID"
                + " WHERE M.sysMenuID = @p0 AND U.sysUserNo = @p1", menuID, userNo));
        }
    }
}
