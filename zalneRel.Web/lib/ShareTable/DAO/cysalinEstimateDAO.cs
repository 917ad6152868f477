using System;
using System.Collections.Generic;
using System.Linq;
using DBModel;
using MyLibrary;
using ShareTable;

namespace ShareTable.DAO
{
    /// <summary>
    /// 估列
    /// </summary>
    public class cysalinEstimateDAO : BaseDAO<cysalinEstimate>
    {
        /// <summary>
        /// 列表頁的一筆決標明細，也是編輯頁的 Keys
        /// </summary>
        [Serializable]
        public class cysalinEstimateView
        {
            public short cysalinYear { get; set; }
            public int cysalinApplyNo { get; set; }
            public int cysalinApplySeq { get; set; }
            public int cysalinDecideNo { get; set; }
            public int? cysalinDecideSeq { get; set; }
            public string cysalinApplyWordNum { get; set; }
            public string cysalinPayeeName { get; set; }
            public decimal cysalinMoney { get; set; }
        }

        /// <summary>
        /// 查詢條件 (key) 與其 SQL 條件，{0} 為參數
        /// </summary>
        private static readonly string[,] searchFilters =
        {
            { "tsbDecideDate", "date(D.cysalinDecideDate) = {0}" },
            { "tsbWorkUserNo", "A.cysalinWorkUserNo LIKE '%' || {0} || '%'" },
            { "tsbApplyWordNum", "A.cysalinApplyWordNum LIKE '%' || {0} || '%'" },
            { "tsbWorkUnitNo", "A.cysalinWorkUnitNo = {0}" },
            { "tsbPlanCode", "D.cysalinPlanCode = {0}" },
            { "tsbTrustSubsidyName", "A.cysalinTrustSubsidyName LIKE '%' || {0} || '%'" },
            { "tsbPayeeName", "D.cysalinPayeeName LIKE '%' || {0} || '%'" },
            { "tsbPassFlag", "EXISTS (SELECT 1 FROM cysalinEstimate E WHERE E.cysalinYear = D.cysalinYear AND E.cysalinApplyNo = D.cysalinApplyNo"
                + " AND E.cysalinApplySeq = D.cysalinApplySeq AND E.cysalinDecideNo = D.cysalinDecideNo"
                + " AND E.cysalinDecideSeq = D.cysalinDecideSeq AND E.cysalinPassFlag = {0})" },
        };

        public cysalinEstimateDAO()
            : base("cysalinYear", "cysalinApplyNo", "cysalinApplySeq", "cysalinDecideNo", "cysalinDecideSeq", "cysalinEstimateNo")
        {
        }

        /// <summary>
        /// 登入年度 (tsbYear) 中符合各查詢條件的決標明細，一次一頁
        /// </summary>
        public List<cysalinEstimateView> get_List(Dictionary<string, string> search, int pageIndex, int pageSize, out int itemsCount)
        {
            string sql = " FROM cysalinDecideDtl D JOIN cysalinApply A ON A.cysalinYear = D.cysalinYear AND A.cysalinApplyNo = D.cysalinApplyNo"
                + " WHERE D.cysalinYear = @p0";
            var args = new List<object> { DBConver.ToShort(DictionaryExt.GetValue(search, "tsbYear")) };
            for (int i = 0; i < searchFilters.GetLength(0); i++)
            {
                string value = DictionaryExt.GetValue(search, searchFilters[i, 0]).Trim();
                if (value.Length == 0) continue;
                if (searchFilters[i, 0] == "tsbDecideDate") value = DBConver.ToDate(value).ToString("yyyy-MM-dd");
                sql += " AND " + string.Format(searchFilters[i, 1], "@p" + args.Count);
                args.Add(value);
            }
            itemsCount = Convert.ToInt32(Scalar("SELECT COUNT(*)" + sql, args.ToArray()));
            sql = "SELECT D.cysalinYear, D.cysalinApplyNo, D.cysalinApplySeq, D.cysalinDecideNo, D.cysalinDecideSeq,"
                + " A.cysalinApplyWordNum, D.cysalinPayeeName, D.cysalinMoney" + sql
                + " ORDER BY D.cysalinApplyNo, D.cysalinApplySeq, D.cysalinDecideNo, D.cysalinDecideSeq"
                + " LIMIT @p" + args.Count + " OFFSET @p" + (args.Count + 1);
            args.Add(pageSize);
            args.Add(pageIndex * pageSize);
            return Query<cysalinEstimateView>(sql, args.ToArray());
        }

        /// <summary>
        /// 決標明細的撥款總額
        /// </summary>
        public decimal getMoney(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            using (var payDtl = new cysalinPayDtlDAO())
            {
                return payDtl.getCysalinFee(year, applyNo, applySeq, decideNo, decideSeq);
            }
        }

        /// <summary>
        /// 決標明細的估列，年中在前
        /// </summary>
        public List<cysalinEstimate> getList(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            return Track("SELECT * FROM cysalinEstimate" + DecideDtlWhere + " ORDER BY zalneRelype, cysalinEstimateNo",
                year, applyNo, applySeq, decideNo, decideSeq);
        }

        public cysalinEstimate getData(short year, int applyNo, int applySeq, int decideNo, int? decideSeq, int estimateNo)
        {
            return Track("SELECT * FROM cysalinEstimate" + DecideDtlWhere + " AND cysalinEstimateNo = @p5",
                year, applyNo, applySeq, decideNo, decideSeq, estimateNo).FirstOrDefault();
        }

        /// <summary>
        /// 決標明細某類型 (zalneRelype：0．年中，1．年底) 的估列
        /// </summary>
        public cysalinEstimate getData(short year, int applyNo, int applySeq, int decideNo, int? decideSeq, string type)
        {
            return Track("SELECT * FROM cysalinEstimate" + DecideDtlWhere + " AND zalneRelype = @p5",
                year, applyNo, applySeq, decideNo, decideSeq, type).FirstOrDefault();
        }

        /// <summary>
        /// 決標明細下一個估列編號
        /// </summary>
        public int getNewEstimateNo(short year, int applyNo, int applySeq, int decideNo, int? decideSeq)
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(MAX(cysalinEstimateNo), 0) + 1 FROM cysalinEstimate" + DecideDtlWhere,
                year, applyNo, applySeq, decideNo, decideSeq));
        }
    }
}
