/*
 * Plain serializable classes, each with one property per column; nullable types mark columns that
 * may be empty. cysalinEstimate, cysalinDecideDtl, cysalinPayOffset and cysalinEstimateOverAgainst
 * share the key of year, apply number, apply sequence, decide number and decide sequence, which
 * ties estimates, offsets and over-against rows to one decide detail. The estimate-level classes
 * add cysalinEstimateNo to pick one estimate of that detail. cysalinApply holds the apply-level
 * data for a year and apply number; the rest are code lists and the yearly open setting.
 */
using System;

namespace DBModel
{
    //資料表的實體，類別名稱即表名，屬性即欄位 (結構見 zalneRel.Web/db/schema.sql)；
    //編輯頁把它們存在 ViewState，故須可序列化

    /// <summary>
    /// 估列
    /// </summary>
    [Serializable]
    public class cysalinEstimate
    {
        /// <summary>
        /// ROC year, 115 in the tests; first part of the key shared with the decide detail.
        /// </summary>
        public short cysalinYear { get; set; }
        public int cysalinApplyNo { get; set; }
        public int cysalinApplySeq { get; set; }
        public int cysalinDecideNo { get; set; }
        public int cysalinDecideSeq { get; set; }
        /// <summary>
        /// Numbers the estimates of one decide detail; offsets and over-against rows point to an
        /// estimate through it.
        /// </summary>
        public int cysalinEstimateNo { get; set; }
        /// <summary>
        /// 估列類型：0．年中，1．年底
        /// </summary>
        public string zalneRelype { get; set; }
        public string cysalinBgtKind { get; set; }
        public short? cysalinBgtYear { get; set; }
        public short? cysalinBgtMonth { get; set; }
        public string cysalinPayeeNo { get; set; }
        public string cysalinPayeeName { get; set; }
        public string cysalinPlanCode { get; set; }
        public short cysalinOutlayYear { get; set; }
        public string cysalinOutlayCode { get; set; }
        public string cysalinBgtSourceCode { get; set; }
        public string cysalinAccKind { get; set; }
        public string cysalinBizCode { get; set; }
        public string cysalinBgtDepCode { get; set; }
        /// <summary>
        /// Amount typed on the edit page, stored without separators; the tests save 40,000 as
        /// 40000.
        /// </summary>
        public decimal cysalinEstimateMoney { get; set; }
        /// <summary>
        /// The tests expect 2026-06-30 for a mid-year estimate and 2026-12-31 for a year-end
        /// estimate of year 115.
        /// </summary>
        public DateTime? cysalinEstimateDate { get; set; }
        /// <summary>
        /// 核定：1．是，0．否
        /// </summary>
        public string cysalinPassFlag { get; set; }
        /// <summary>
        /// Set together with PassUser when the pass box is ticked; the tests expect both cleared
        /// when it is unticked.
        /// </summary>
        public DateTime? cysalinPassDTime { get; set; }
        public string cysalinPassUser { get; set; }
        public DateTime? cysalinCreateDTime { get; set; }
        /// <summary>
        /// User number of the signed-in user who added the row, U001 in the tests.
        /// </summary>
        public string cysalinCreateUser { get; set; }
        public DateTime? cysalinModifyDTime { get; set; }
        public string cysalinModifyUser { get; set; }
    }

    /// <summary>
    /// 決標明細
    /// </summary>
    [Serializable]
    public class cysalinDecideDtl
    {
        /// <summary>
        /// The edit URL's Keys JSON carries these five key property names, plus the apply's word
        /// number.
        /// </summary>
        public short cysalinYear { get; set; }
        public int cysalinApplyNo { get; set; }
        public int cysalinApplySeq { get; set; }
        public int cysalinDecideNo { get; set; }
        public int cysalinDecideSeq { get; set; }
        public DateTime? cysalinDecideDate { get; set; }
        public string cysalinPayeeNo { get; set; }
        public string cysalinPayeeName { get; set; }
        /// <summary>
        /// 核定金額
        /// </summary>
        public decimal cysalinMoney { get; set; }
        public string cysalinPlanCode { get; set; }
        public short cysalinOutlayYear { get; set; }
        public string cysalinOutlayCode { get; set; }
        public string cysalinBgtKind { get; set; }
        public short? cysalinBgtYear { get; set; }
        public short? cysalinBgtMonth { get; set; }
        public string cysalinBgtSourceCode { get; set; }
        public string cysalinAccKind { get; set; }
        public string cysalinBizCode { get; set; }
        public string cysalinBgtDepCode { get; set; }
    }

    /// <summary>
    /// 申請 (會簽)
    /// </summary>
    [Serializable]
    public class cysalinApply
    {
        public short cysalinYear { get; set; }
        public int cysalinApplyNo { get; set; }
        /// <summary>
        /// Word number ending the edit keys and quoted in budget-check alerts.
        /// </summary>
        public string cysalinApplyWordNum { get; set; }
        public string cysalinWorkUserNo { get; set; }
        public string cysalinWorkUnitNo { get; set; }
        public string cysalinTrustSubsidyName { get; set; }
        /// <summary>
        /// 會簽金額
        /// </summary>
        public decimal cysalinMoney { get; set; }
        /// <summary>
        /// 預算是否有會計通知：1．是
        /// </summary>
        public string IsInterest { get; set; }
    }

    /// <summary>
    /// 估列開放設定
    /// </summary>
    [Serializable]
    public class cysalinOpenEstimateSetting
    {
        /// <summary>
        /// Without a row the edit page alerts instead of opening its rows.
        /// </summary>
        public short cysalinYear { get; set; }
        /// <summary>
        /// 是否開放估列作業：1．是
        /// </summary>
        public string IsOpenEstimate { get; set; }
        /// <summary>
        /// 開放估列類型：0．期中，1．期末
        /// </summary>
        public string IsMidOrLast { get; set; }
        /// <summary>
        /// With IsMidOrLast 0, the tests expect editing closed once cysalinMidYEnd has passed.
        /// </summary>
        public DateTime? cysalinMidYStart { get; set; }
        public DateTime? cysalinMidYEnd { get; set; }
        public DateTime? cysalinLastYStart { get; set; }
        public DateTime? cysalinLastYEnd { get; set; }
    }

    /// <summary>
    /// 估列沖銷
    /// </summary>
    [Serializable]
    public class cysalinPayOffset
    {
        public short cysalinYear { get; set; }
        public int cysalinApplyNo { get; set; }
        public int cysalinApplySeq { get; set; }
        public int cysalinDecideNo { get; set; }
        public int cysalinDecideSeq { get; set; }
        /// <summary>
        /// Points to the estimate it offsets.
        /// </summary>
        public int cysalinEstimateNo { get; set; }
        public int cysalinPayNo { get; set; }
        /// <summary>
        /// While any offset row exists for an estimate, the edit page refuses to delete it.
        /// </summary>
        public decimal cysalinOffsetMoney { get; set; }
    }

    /// <summary>
    /// 估列轉正
    /// </summary>
    [Serializable]
    public class cysalinEstimateOverAgainst
    {
        public short cysalinYear { get; set; }
        public int cysalinApplyNo { get; set; }
        public int cysalinApplySeq { get; set; }
        public int cysalinDecideNo { get; set; }
        public int cysalinDecideSeq { get; set; }
        public int cysalinEstimateNo { get; set; }
        public string zalneRelype { get; set; }
        public decimal cysalinEstiOverAgainstMoney { get; set; }
    }

    /// <summary>
    /// 計畫代碼 (表 codPlanCode)
    /// </summary>
    [Serializable]
    public class codPlan
    {
        /// <summary>
        /// Plan codes are kept per year; the list offers P01 and P02 for year 115.
        /// </summary>
        public short codYear { get; set; }
        public string codPlanCode { get; set; }
        public string codPlanName { get; set; }
    }

    /// <summary>
    /// 單位
    /// </summary>
    [Serializable]
    public class codDepart
    {
        public string codDepartNo { get; set; }
        public string codDepartName { get; set; }
    }

    /// <summary>
    /// 支出科目代碼 (表 oulOutlayCode)
    /// </summary>
    [Serializable]
    public class oulOutlay
    {
        public short oulCodeVer { get; set; }
        public string oulOutlayCode { get; set; }
        public string oulOutlayName { get; set; }
    }
}
