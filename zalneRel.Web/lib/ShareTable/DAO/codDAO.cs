using System.Collections.Generic;
using DBModel;
using ShareTable;

namespace ShareTable.DAO
{
    /// <summary>
    /// 計畫代碼
    /// </summary>
    public class codPlanCodeDAO : BaseDAO
    {
        /// <summary>
        /// 該年度的計畫代碼
        /// </summary>
        public List<codPlan> getList(short year)
        {
            return Query<codPlan>("SELECT * FROM codPlanCode WHERE codYear = @p0 ORDER BY codPlanCode", year);
        }
    }

    /// <summary>
    /// 單位 (列表頁 ODS_codDepartName 的資料來源)
    /// </summary>
    public class codDepartDAO : BaseDAO
    {
        public List<codDepart> getList()
        {
            return Query<codDepart>("SELECT * FROM codDepart ORDER BY codDepartNo");
        }
    }

    /// <summary>
    /// 支出科目代碼 (編輯頁 ODS_oulOutlayCode01/02 的資料來源)
    /// </summary>
    public class oulOutlayCodeDAO : BaseDAO
    {
        /// <summary>
        /// 該版本的支出科目，並含指定的代碼 (決標明細原有的代碼)
        /// </summary>
        public List<oulOutlay> getList(short codCodeVer, string oulOutlayCode)
        {
            return Query<oulOutlay>("SELECT * FROM oulOutlayCode WHERE oulCodeVer = @p0 OR oulOutlayCode = @p1"
                + " GROUP BY oulOutlayCode ORDER BY oulOutlayCode", codCodeVer, oulOutlayCode);
        }
    }
}
