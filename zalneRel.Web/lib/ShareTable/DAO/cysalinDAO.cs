using System;
using System.Collections.Generic;
using System.Linq;
using DBModel;
using ShareTable;

namespace ShareTable.DAO
{
    /// <summary>
    /// 決標明細
    /// </summary>
    public class cysalinDecideDtlDAO : BaseDAO<cysalinDecideDtl>
    {
        public cysalinDecideDtlDAO()
            : base("cysalinYear", "cysalinApplyNo", "cysalinApplySeq", "cysalinDecideNo", "cysalinDecideSeq")
        {
        }

        public cysalinDecideDtl getData(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            return Track("SELECT * FROM cysalinDecideDtl" + DecideDtlWhere, year, applyNo, applySeq, decideNo, decideSeq).FirstOrDefault();
        }
    }

    /// <summary>
    /// 申請 (會簽)
    /// </summary>
    public class cysalinApplyDAO : BaseDAO
    {
        public cysalinApply getData(short year, int applyNo)
        {
            return Query<cysalinApply>("SELECT * FROM cysalinApply WHERE cysalinYear = @p0 AND cysalinApplyNo = @p1", year, applyNo).FirstOrDefault();
        }

        /// <summary>
        /// 預算是否有會計通知 (IsInterest = "1")
        /// </summary>
        public bool checkIsInterest(short year, int applyNo)
        {
            cysalinApply apply = getData(year, applyNo);
            return apply != null && apply.IsInterest == "1";
        }
    }

    /// <summary>
    /// 撥款明細
    /// </summary>
    public class cysalinPayDtlDAO : BaseDAO
    {
        /// <summary>
        /// 決標明細已撥款的金額
        /// </summary>
        public int getCysalinFee(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(SUM(cysalinPayMoney), 0) FROM cysalinPayDtl" + DecideDtlWhere,
                year, applyNo, applySeq, decideNo, decideSeq));
        }

        /// <summary>
        /// 整筆申請已撥款的金額
        /// </summary>
        public int getCysalinFee(short year, int applyNo)
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(SUM(cysalinPayMoney), 0) FROM cysalinPayDtl WHERE cysalinYear = @p0 AND cysalinApplyNo = @p1",
                year, applyNo));
        }
    }

    /// <summary>
    /// 估列轉正
    /// </summary>
    public class cysalinEstimateOverAgainstDAO : BaseDAO
    {
        public List<cysalinEstimateOverAgainst> getList(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            return Query<cysalinEstimateOverAgainst>("SELECT * FROM cysalinEstimateOverAgainst" + DecideDtlWhere,
                year, applyNo, applySeq, decideNo, decideSeq);
        }
    }

    /// <summary>
    /// 估列沖銷
    /// </summary>
    public class cysalinPayOffsetDAO : BaseDAO
    {
        /// <summary>
        /// 估列的沖銷資料，沒有時為 null
        /// </summary>
        public cysalinPayOffset getData(short year, int applyNo, int applySeq, int decideNo, int? decideSeq, int estimateNo)
        {
            return Query<cysalinPayOffset>("SELECT * FROM cysalinPayOffset" + DecideDtlWhere + " AND cysalinEstimateNo = @p5",
                year, applyNo, applySeq, decideNo, decideSeq, estimateNo).FirstOrDefault();
        }
    }

    /// <summary>
    /// 估列開放設定
    /// </summary>
    public class cysalinOpenEstimateSettingDAO : BaseDAO
    {
        public cysalinOpenEstimateSetting getData(short year)
        {
            return Query<cysalinOpenEstimateSetting>("SELECT * FROM cysalinOpenEstimateSetting WHERE cysalinYear = @p0", year).FirstOrDefault();
        }
    }
}
