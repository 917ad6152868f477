/*
 * Supplies the SQL text for reading, inserting, deleting and updating rows of the cysalinEstimate
 * table to the generic ADO repository base class. The fixed select, delete and update statements
 * filter on two named parameters, @cysalinYear and @cysalinEstimateNo, and a null value removes
 * that filter. The caller-driven select, the delete and the update pass their base text and the
 * caller's fragments through DataBaseExt helpers before returning it, while the fixed select and
 * the insert return their text as written.
 */
using System;
using System.Data.SqlClient;
using Core.Repository;
using zalneRel.Domain;
using zalneRel.Interface;
using MyLibrary;

namespace zalneRel.Repository
{
    /// <summary>
    /// The base repository executes these statements. This class only supplies the SQL text for the
    /// cysalinEstimate table.
    /// </summary>
    public class cysalinEstimateRepository : GenericADORepository<cysalinEstimate>, IDisposable        
    {
        /// <summary>
        /// Hands both values to the base class unchanged and holds no state of its own.
        /// </summary>
        public cysalinEstimateRepository(string pConnectionString, string pProviderName)
            : base(pConnectionString, pProviderName)
        {

        }

		/// <summary>
		/// cysalinEstimate 的 SELECT SQL 語法
		/// </summary>
		protected override string SelectSQL()
		{
			#region SQL本體
			// WHERE 1 = 1 lets every filter line begin with AND. Each "column = @p OR @p IS NULL"
			// pair means a null parameter disables that filter. For example, a year with a null
			// estimate number returns all estimates of that year, ordered by estimate number.
			string strSelectSQL = @"
SELECT TOP 100 PERCENT *
    FROM cysalinEstimate A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	  AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
AND (A.cysalinEstimateNo = @cysalinEstimateNo OR @cysalinEstimateNo IS NULL)

    ORDER BY  A.cysalinYear ,A.cysalinEstimateNo    --A.bnkBankNo, A.bnksBankSubNo
";
			#endregion

			// Returned as written, with no DataBaseExt pass, so only the two named parameters can
			// narrow this query.
			return strSelectSQL;
		}


		/// <summary>
		/// 使用者指定條件的 SELECT SQL 語法
		/// </summary>
		protected override string SelectAnySQL(string pSELECT, string pWHERE, string pORDER)
		{
			#region SQL本體
			// Unlike SelectSQL, this base text has no parameter filters. Any narrowing, column
			// choice or ordering comes from the caller's fragments.
			string strSelectSQL = @"
SELECT TOP 100 PERCENT *
    FROM cysalinEstimate A
    WHERE 1 = 1
    ORDER BY  A.cysalinYear ,A.cysalinEstimateNo    ---A.bnkBankNo, A.bnksBankSubNo
";
			#endregion

			// The base text and the three caller fragments go to SelectExtension, and its result
			// is what the repository runs.
			return DataBaseExt.SelectExtension(strSelectSQL, pSELECT, pWHERE, pORDER);
		}


		/// <summary>
		/// cysalinEstimate 的 INSERT INTO SQL 語法
		/// </summary>
		protected override string InsertSQL()
		{
			#region SQL本體
			// The column list and the VALUES list are matched by position, and each parameter is
			// the column name with an @ prefix. Adding or removing one of the 34 columns means
			// changing both lists at the same position.
			string strInsertSQL = @"
INSERT INTO cysalinEstimate
    (
	--  bnkBankNo, bnksBankSubNo, bnksBankSubName, bnksBankSubAlias, bnksToBankSubNo
    --, bnksToBankSubDate, bnksOldName, bnksMemo, bnksCreateDate, bnksStopFlag
    --, bnksStopDate
	  cysalinYear,
cysalinEstimateNo,
cysalinApplyNo,
cysalinApplySeq,
cysalinDecideNo,
cysalinDecideSeq,
cysalinBgtKind,
cysalinBgtYear,
cysalinBgtMonth,
cysalinPayeeNo,
cysalinPayeeName,
cysalinPlanCode,
cysalinOutlayYear,
cysalinOutlayCode,
cysalinBgtSourceCode,
cysalinAccKind,
cysalinBizCode,
cysalinEstimateMoney,
cysalinEstimateUnPay,
cysalinPreMoney,
cysalinPassFlag,
cysalinPassDTime,
cysalinPassUser,
cysalinEstimateDate,
cysalinCreateDTime,
cysalinCreateUser,
cysalinModifyDTime,
cysalinModifyUser,
zalneRelype,
FK_VisaNo,
FK_DetailNo,
cysalinApplyKeys,
cysalinDecideKeys,
cysalinPrePayKeys

	)
VALUES
    (
	--@bnkBankNo, @bnksBankSubNo, @bnksBankSubName, @bnksBankSubAlias, @bnksToBankSubNo
    --, @bnksToBankSubDate, @bnksOldName, @bnksMemo, @bnksCreateDate, @bnksStopFlag
    --, @bnksStopDate
	 @cysalinYear,
@cysalinEstimateNo,
@cysalinApplyNo,
@cysalinApplySeq,
@cysalinDecideNo,
@cysalinDecideSeq,
@cysalinBgtKind,
@cysalinBgtYear,
@cysalinBgtMonth,
@cysalinPayeeNo,
@cysalinPayeeName,
@cysalinPlanCode,
@cysalinOutlayYear,
@cysalinOutlayCode,
@cysalinBgtSourceCode,
@cysalinAccKind,
@cysalinBizCode,
@cysalinEstimateMoney,
@cysalinEstimateUnPay,
@cysalinPreMoney,
@cysalinPassFlag,
@cysalinPassDTime,
@cysalinPassUser,
@cysalinEstimateDate,
@cysalinCreateDTime,
@cysalinCreateUser,
@cysalinModifyDTime,
@cysalinModifyUser,
@zalneRelype,
@FK_VisaNo,
@FK_DetailNo,
@cysalinApplyKeys,
@cysalinDecideKeys,
@cysalinPrePayKeys

	)
";
			#endregion

			// Returned without any extension call, so callers cannot add fragments to an insert.
			return strInsertSQL;
		}


		/// <summary>
		/// cysalinEstimate 的 DELETE SQL 語法
		/// </summary>
		protected override string DeleteSQL(string pWHERE)
		{
			#region SQL本體
			// The filters follow the same rule as the select. A null year or estimate number
			// widens the delete to all rows for the other key, and both null match every row in
			// cysalinEstimate.
			string strDeleteSQL = @"
DELETE A
    FROM cysalinEstimate A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
AND (A.cysalinEstimateNo = @cysalinEstimateNo OR @cysalinEstimateNo IS NULL)

";
			#endregion

			// The caller's pWHERE is passed to DeleteSqlExtension together with the base text.
			return DataBaseExt.DeleteSqlExtension(strDeleteSQL, pWHERE);
		}


		/// <summary>
		/// cysalinEstimate 的 UPDATE SQL 語法
		/// </summary>
		protected override string UpdateSQL(string pSET, string pWHERE)
		{
			#region SQL本體
			// @cysalinYear and @cysalinEstimateNo are both written by SET and used in WHERE. A
			// matched row's key columns therefore receive the values it was matched on. A null key
			// parameter both widens the match and is the value written to that column.
			string strUpdateSQL = @"
UPDATE A
    SET 
	    -- bnkBankNo = @bnkBankNo
        --,bnksBankSubNo = @bnksBankSubNo
        --,bnksBankSubName = @bnksBankSubName
        --,bnksBankSubAlias = @bnksBankSubAlias
        --,bnksToBankSubNo = @bnksToBankSubNo
        --,bnksToBankSubDate = @bnksToBankSubDate
        --,bnksOldName = @bnksOldName
        --,bnksMemo = @bnksMemo
        --,bnksCreateDate = @bnksCreateDate
        --,bnksStopFlag = @bnksStopFlag
        --,bnksStopDate = @bnksStopDate
		cysalinYear = @cysalinYear,
cysalinEstimateNo = @cysalinEstimateNo,
cysalinApplyNo = @cysalinApplyNo,
cysalinApplySeq = @cysalinApplySeq,
cysalinDecideNo = @cysalinDecideNo,
cysalinDecideSeq = @cysalinDecideSeq,
cysalinBgtKind = @cysalinBgtKind,
cysalinBgtYear = @cysalinBgtYear,
cysalinBgtMonth = @cysalinBgtMonth,
cysalinPayeeNo = @cysalinPayeeNo,
cysalinPayeeName = @cysalinPayeeName,
cysalinPlanCode = @cysalinPlanCode,
cysalinOutlayYear = @cysalinOutlayYear,
cysalinOutlayCode = @cysalinOutlayCode,
cysalinBgtSourceCode = @cysalinBgtSourceCode,
cysalinAccKind = @cysalinAccKind,
cysalinBizCode = @cysalinBizCode,
cysalinEstimateMoney = @cysalinEstimateMoney,
cysalinEstimateUnPay = @cysalinEstimateUnPay,
cysalinPreMoney = @cysalinPreMoney,
cysalinPassFlag = @cysalinPassFlag,
cysalinPassDTime = @cysalinPassDTime,
cysalinPassUser = @cysalinPassUser,
cysalinEstimateDate = @cysalinEstimateDate,
cysalinCreateDTime = @cysalinCreateDTime,
cysalinCreateUser = @cysalinCreateUser,
cysalinModifyDTime = @cysalinModifyDTime,
cysalinModifyUser = @cysalinModifyUser,
zalneRelype = @zalneRelype,
FK_VisaNo = @FK_VisaNo,
FK_DetailNo = @FK_DetailNo,
cysalinApplyKeys = @cysalinApplyKeys,
cysalinDecideKeys = @cysalinDecideKeys,
cysalinPrePayKeys = @cysalinPrePayKeys


    FROM cysalinEstimate A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	AND (A.cysalinYear = @cysalinYear OR @cysalinYear IS NULL)
AND (A.cysalinEstimateNo = @cysalinEstimateNo OR @cysalinEstimateNo IS NULL)

";
			#endregion

			// The base text, pSET and pWHERE go to UpdateSqlExtension, and its result is returned
			// as the statement to run.
			return DataBaseExt.UpdateSqlExtension(strUpdateSQL, pSET, pWHERE);
		}
    }
}
