/*
 * Compares the approved amount for one application with the sum of its approved estimates, alerts
 * when the estimates exceed it, and returns that estimate sum.
 */
using System;
using MyLibrary;
using ShareTable;

namespace shareFunction01
{
    /// <summary>
    /// 預算檢查
    /// </summary>
    public class fun04 : BaseDAO
    {
        /// <summary>
        /// 申請 (同計畫、支出年度；有 outlayCodePrefix 時只算此支出科目開頭) 的核定金額與所有已核定估列的總額比較，
        /// 估列超過時提示文號；回傳已核定估列的總額
        /// </summary>
        public static decimal checkAppaly(short year, string planCode, short outlayYear, int applyNo, string applyWordNum, string outlayCodePrefix = "")
        {
            using (var dao = new fun04())
            {
                // Both queries share this filter and argument array; an empty prefix makes the
                // pattern '%', so every outlay code matches.
                const string where = " WHERE cysalinYear = @p0 AND cysalinApplyNo = @p1 AND cysalinPlanCode = @p2"
                    + " AND cysalinOutlayYear = @p3 AND cysalinOutlayCode LIKE @p4 || '%'";
                // Order follows @p0 to @p4, so applyNo precedes planCode here.
                object[] args = { year, applyNo, planCode, outlayYear, outlayCodePrefix ?? "" };
                // COALESCE gives 0 when no row matches.
                decimal approved = Convert.ToDecimal(dao.Scalar("SELECT COALESCE(SUM(cysalinMoney), 0) FROM cysalinDecideDtl" + where, args));
                decimal total = Convert.ToDecimal(dao.Scalar("SELECT COALESCE(SUM(cysalinEstimateMoney), 0) FROM cysalinEstimate"
                    + where + " AND cysalinPassFlag = '1'", args));
                // Example: approved 100 and estimates 120 raise the alert; equal amounts do not.
                if (total > approved)
                {
                    JavaScriptExt.Alert("文號" + applyWordNum + (string.IsNullOrEmpty(outlayCodePrefix) ? "" : "支出科目" + outlayCodePrefix + "開頭")
                        + "已核定估列總額(" + DBConver.ToMoney(total) + ")大於核定金額(" + DBConver.ToMoney(approved) + ")！");
                }
                return total;
            }
        }
    }
}
