/*
 * Keeps estimate records keyed by year and estimate number, turning DTOs into entities with
 * AutoMapper and passing them to the injected repository. Writes run inside a TransactionScope, so
 * a thrown exception disposes the scope without Complete and rolls back every repository call made
 * in it. NewData and EditData both call CheckDataBeforeSave first; its own scope joins the
 * caller's ambient transaction, and its exception aborts that transaction. Searches build a text
 * filter from a column-to-value dictionary, check the ORDER BY text against a pattern, take the
 * full result from the repository, then count and page it in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Transactions;
using AutoMapper;
using zalneRel.Domain;
using zalneRel.Domain.DTOs;
using zalneRel.Interface.Repository;
using zalneRel.Interface.Service;
namespace zalneRel.Service
{
    /// <summary>
    /// Service over one estimate table; each public method maps between cysalinEstimateDTO and the
    /// cysalinEstimate entity and does all data access through the one repository field.
    /// </summary>
    public class cysalinEstimateService : ItsbEstimateService
    {
        /// <summary>
        /// Set once by the constructor and used by every read and write below; nothing here checks
        /// it for null, so a null repository only fails on the first call.
        /// </summary>
        private ItsbEstimateRepository _cysalinEstimateRepository;
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="cysalinEstimateRepository"></param>
        public cysalinEstimateService(ItsbEstimateRepository cysalinEstimateRepository)
        {
            _cysalinEstimateRepository = cysalinEstimateRepository;
        }
        /// <summary>
        /// 新增DB資料
        /// </summary>
        /// <param name="pDataModels"></param>
        /// <returns></returns>
        public int NewData(IList<cysalinEstimateDTO> pDataModels)
        {
            // The scope is the ambient transaction for the insert and for the nested scope in
            // CheckDataBeforeSave; leaving the using block without Complete rolls all of it back.
            using (TransactionScope scope = new TransactionScope())
            {
                Transaction tran = Transaction.Current;
                // Counts the rows the repository reports as inserted; it stays 0 when the list is
                // null.
                int ret = 0;
                try
                {
                    // A null list is not an error: nothing is written, the scope still completes
                    // and 0 is returned.
                    if (pDataModels != null)
                    {
                        //Step.0 Check data before save
                        CheckDataBeforeSave(pDataModels);

                        //Step.1. ViewModel 轉換為 DataModel
                        var InsList = Mapper.Map<IList<cysalinEstimate>>(pDataModels);
                        //Step.2. 把要被insert的DataModel List，insert到wrk_estimate_m
                        ret = ret + _cysalinEstimateRepository.InsertData(InsList);
                        //Step.3. Check data after save
                        CheckDataAfterSave(pDataModels);
                    }
                    // Reached only after validation and insert both return, so any exception skips
                    // it and the insert is rolled back on dispose.
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // Bare throw keeps the original stack trace; the scope is then disposed
                    // without Complete.
                    throw;
                }
                // Returns the repository's insert count, for example 3 for a list of three DTOs if
                // the repository reports one row each.
                return ret;
            }
        }
        /// <summary>
        /// 編輯DB資料
        /// </summary>
        /// <param name="pDataModels"></param>
        /// <param name="ptsbYearOld"></param>
        /// <param name="ptsbEstimateNoOld"></param>
        /// <returns></returns>
        public int EditData(IList<cysalinEstimateDTO> pDataModels,int ptsbYearOld,int ptsbEstimateNoOld)
        {
            // One transaction covers validation, update, insert and delete, so either all three
            // repository writes persist or none does.
            using (TransactionScope scope = new TransactionScope())
            {
                // Sum of the counts reported by UpdateData, InsertData and DeleteData.
                int ret = 0;
                try
                {
                    //Step.0 check parameter
                                if (string.IsNullOrEmpty(ptsbYearOld.ToString())) throw new ArgumentNullException("ptsbYearOld");
                                if (string.IsNullOrEmpty(ptsbEstimateNoOld.ToString())) throw new ArgumentNullException("ptsbEstimateNoOld");
                    //Step.1. check data before edit
                    if (pDataModels != null)
                    {
                        //Step.0 Check data before save
                        CheckDataBeforeSave(pDataModels);

                        //Step.2.1 取得 wrk_estimate_m 中 要被update的data (where inKey)
                        var OldDataList = _cysalinEstimateRepository.SelectData(new cysalinEstimate
                        {
                            cysalinYear =ptsbYearOld,cysalinEstimateNo =ptsbEstimateNoOld
                        });
                        //Step.2.2 DataModel中 要被insert 要被update List 分類
                        //初始化要insert 及 update list
                        var insertList = new List<cysalinEstimate>();
                        //檢查是否每個Model屬性值與wrkEstimateMM屬性值吻合，如果有不同update它。
                        foreach (var item in pDataModels)
                        {
                            // Matches on the new DTO's year and estimate number, not on the old
                            // keys; FirstOrDefault picks the first loaded row if several share the
                            // pair.
                            cysalinEstimate OldData = OldDataList.Where(x => x.cysalinYear == item.cysalinYear && x.cysalinEstimateNo == item.cysalinEstimateNo).FirstOrDefault();
                            //如果原本查無資料則insert 	
                            if (OldData != null)
                                {
                                    // Copies the DTO's values onto the loaded entity in place, so
                                    // the changed row goes to UpdateData through OldDataList
                                    // rather than through a separate list.
                                    Mapper.Map<cysalinEstimateDTO, cysalinEstimate>(item, OldData);

                                    //Step.3.1 原資料不存在：將data放進要Insert的List
                                }
                                else
                                {
                                    // A DTO with no matching loaded row becomes a new entity; for
                                    // example, editing old keys (2023, 5) with DTOs (2023, 5) and
                                    // (2024, 1) updates the first and inserts the second.
                                    var dataModel = Mapper.Map<cysalinEstimate>(item);
                                    insertList.Add(dataModel);
                                }
                            
                        }
                        //Step.3.2將更新後的DataModel資料寫回到DB (一筆入DB)
                        //Step.3.3 原資料存在：update DataModel到wrk_estimate_m
                        var deleteList = new List<cysalinEstimate>();
                        // Second pass in the other direction: each loaded row whose key pair
                        // appears in no DTO is queued for deletion.
                        foreach (var item in OldDataList)
                        {

                            var newItem = pDataModels.Where(x => x.cysalinYear == item.cysalinYear && x.cysalinEstimateNo == item.cysalinEstimateNo).FirstOrDefault();
                            if (newItem == null)
                            {//Step.3.5 Delete data to wrk_estimate_m 
                                // The delete entity carries only the two key fields, so the
                                // repository gets keys and default values for everything else.
                                var DataModel = new cysalinEstimate { cysalinYear =item.cysalinYear,cysalinEstimateNo =item.cysalinEstimateNo };
                                deleteList.Add(DataModel);
                            }
                        }
                                // UpdateData receives every loaded row, matched or not, and runs
                                // before the delete, so a row also queued in deleteList is updated
                                // first and then removed.
                                ret = ret + _cysalinEstimateRepository.UpdateData(OldDataList);
                                // Inserts run after the update, so a new row never receives the
                                // values of an old one.
                                ret = ret + _cysalinEstimateRepository.InsertData(insertList);
                                // Deletes come last; with the example above, a loaded row (2023,
                                // 6) that has no DTO is deleted here.
                                ret = ret + _cysalinEstimateRepository.DeleteData(deleteList);
                        //Step.4. Check data after edit
                        CheckDataAfterSave(pDataModels);
                    }
                    // Reached only when every write and check returned; an exception from any step
                    // skips it and the whole edit rolls back.
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    throw;
                }
                // The sum can count one row twice, once as updated and once as deleted.
                return ret;
            }
        }
        /// <summary>
        /// Validates the whole list before any write and reports every failing item in one
        /// exception instead of stopping at the first.
        /// </summary>
        public void CheckDataBeforeSave(IList<cysalinEstimateDTO> pDataModels)
        {
            // With the default TransactionScopeOption this scope joins the caller's ambient
            // transaction, so throwing here, before Complete, aborts the caller's transaction too.
            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    // Built up across all items, one numbered line per failed field; empty means
                    // the list passed.
                    string ErrorMessage = string.Empty;
                    // Numbers the messages from 1 and counts every failed field, so one item
                    // failing both checks uses two numbers.
                    int errCount = 1;
                    foreach (var item in pDataModels)
                    {
                        // One-based position used in the message; IndexOf returns the first match,
                        // so a DTO instance listed twice is reported at its first position both
                        // times.
                        int wIndex = pDataModels.IndexOf(item) + 1;
                        if (string.IsNullOrEmpty(item.cysalinYear.ToString()))
                        {
                            // A newline is added before each message except the first; for item 3
                            // the text reads "1. 第 3 筆資料，cysalinYear不得為空！".
                            ErrorMessage = ErrorMessage + (!string.IsNullOrEmpty(ErrorMessage) ? Environment.NewLine : string.Empty) + string.Format("{0}. 第 {1} 筆資料，cysalinYear不得為空！", errCount.ToString(), wIndex);
                            errCount++;
                        }
                        if (string.IsNullOrEmpty(item.cysalinEstimateNo.ToString()))
                        {
                            // Same layout as the year check; if item 3 fails both, this becomes
                            // message 2 on its own line.
                            ErrorMessage = ErrorMessage + (!string.IsNullOrEmpty(ErrorMessage) ? Environment.NewLine : string.Empty) + string.Format("{0}. 第 {1} 筆資料，cysalinEstimateNo不得為空！", errCount.ToString(), wIndex);
                            errCount++;
                        }
                    }
                    // All collected messages go out as one Exception; with a null list the foreach
                    // throws before this point.
                    if(!string.IsNullOrEmpty(ErrorMessage)) throw new Exception(ErrorMessage);
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }
        public void CheckDataAfterSave(IList<cysalinEstimateDTO> pDataModels)
        {
        }
        /// <summary>
        /// 搜尋DB資料
        /// </summary>
        /// <param name="pSearchValue">搜尋條件(每個key對應欄位名稱；value則是搜尋值)，如：columnname1=searchvalue1, columnname1=searchvalue2 .....</param>
        /// <param name="pORDER">指定排序的欄位</param>
        /// <param name="pPageIndex">分頁的PageNo</param>
        /// <param name="pPageSize">設定每一頁幾筆資料</param>
        /// <param name="pTotalCount">總共幾筆資料</param>
        /// <returns></returns>
        public IEnumerable<cysalinEstimateDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // An empty or null order skips the check; anything else has to match IsOrderByList,
            // otherwise ArgumentException is thrown before any query runs.
            if (!string.IsNullOrEmpty(pORDER) && !IsOrderByList(pORDER)) throw new ArgumentException("pORDER");
            // Produces an empty string when there are no usable search values, so the query is not
            // filtered.
            string wWhere = GetSearchFilterSQL(pSearchValue);
            // Empty select text and no parameter object; filtering and ordering are passed to the
            // repository as raw SQL fragments.
            var ret = _cysalinEstimateRepository.SelectAnyData("",//select
                                                                wWhere,//Where
                                                                pORDER,//order by
                                                                null);//parameter object
            //取得總共筆數
            pTotalCount = ret.Count();
            //使用Built-in之Linq函式進行分頁動作 (注意：需要先進行排序OrderBy，否則會出現錯誤)
            ret = ret.Skip(pPageIndex * pPageSize).Take(pPageSize);

            // Only the page slice is mapped back to DTOs, while pTotalCount above counts every
            // matching row before Skip and Take.
            return Mapper.Map<IEnumerable<cysalinEstimateDTO>>(ret);
        }
        /// <summary>
        /// Uses a default sort; in that text DESC binds only to the estimate number, so years come
        /// out in the database's default ascending order.
        /// </summary>
        public IEnumerable<cysalinEstimateDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // Page index is zero-based: pPageIndex 2 with pPageSize 10 skips 20 rows and returns
            // rows 21 to 30.
            return SelectDataWithSearchByPage(pSearchValue,"A.cysalinYear,A.cysalinEstimateNo  DESC", pPageIndex, pPageSize, out pTotalCount);
        }
        /// <summary>
        /// Accepts a comma-separated list of names made of word characters, dots and square
        /// brackets, each optionally followed by ASC or DESC in any case.
        /// </summary>
        private static bool IsOrderByList(string pOrder)
        {
            // Anchored at both ends, so the whole string must match; "A.cysalinYear, [B].x desc"
            // passes, while a value with parentheses, quotes or semicolons fails.
            return Regex.IsMatch(pOrder, @"^\s*[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted LIKE literal; "a'b"
        /// becomes "a''b". A null value throws NullReferenceException, but callers only pass
        /// non-empty strings.
        /// </summary>
        private static string EscapeSqlLiteral(string pValue)
        {
            return pValue.Replace("'", "''");
        }
        /// <summary>
        /// Checks a fixed list of column keys in this code's order, whatever the dictionary's
        /// order; unknown keys are ignored.
        /// </summary>
        private string GetSearchFilterSQL(Dictionary<string, string> pSearchValue)
        {
            // Each matched key adds one line of the form "AND A.column LIKE '%value%' ", so the
            // result is a chain of AND conditions and not a full WHERE clause.
            string wWhere = "";
            string SearchKey = "";
            // A null or empty dictionary leaves wWhere as "", which means no filter.
            if ((pSearchValue != null) && (pSearchValue.Count > 0))
            {//operate the search part 
                {
                // Each block reuses SearchKey; the key lookup follows the dictionary's own
                // comparer, which is case-sensitive for a default Dictionary.
                SearchKey = "cysalinYear";
                    // Empty values are skipped, so sending a key with "" has the same effect as
                    // leaving it out.
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinYear LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinEstimateNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinEstimateNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinApplyNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinApplyNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinApplySeq";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinApplySeq LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinDecideNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinDecideNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinDecideSeq";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinDecideSeq LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                SearchKey = "cysalinBgtKind";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinBgtKind LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinBgtYear";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinBgtYear LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinBgtMonth";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinBgtMonth LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPayeeNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPayeeNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPayeeName";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPayeeName LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPlanCode";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPlanCode LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinOutlayYear";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinOutlayYear LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinOutlayCode";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinOutlayCode LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinBgtSourceCode";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinBgtSourceCode LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinAccKind";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinAccKind LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinBizCode";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinBizCode LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    // Every column, numeric ones included, is matched as a substring with LIKE; a
                    // value of "10" would also match 100 or 2510.
                    SearchKey = "cysalinEstimateMoney";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinEstimateMoney LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinEstimateUnPay";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinEstimateUnPay LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPreMoney";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPreMoney LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPassFlag";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPassFlag LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPassDTime";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPassDTime LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPassUser";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPassUser LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinEstimateDate";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinEstimateDate LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinCreateDTime";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinCreateDTime LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinCreateUser";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinCreateUser LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinModifyDTime";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinModifyDTime LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinModifyUser";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinModifyUser LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    // The key and column name here follow the same pattern as the others and are
                    // used exactly as written.
                    SearchKey = "zalneRelype";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.zalneRelype LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "FK_VisaNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.FK_VisaNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "FK_DetailNo";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.FK_DetailNo LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinApplyKeys";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinApplyKeys LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinDecideKeys";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinDecideKeys LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
                {
                    SearchKey = "cysalinPrePayKeys";
                    if ((pSearchValue.ContainsKey(SearchKey)) && (!string.IsNullOrEmpty(pSearchValue[SearchKey])))
                    { wWhere = wWhere + "AND A.cysalinPrePayKeys LIKE '%" + EscapeSqlLiteral(pSearchValue[SearchKey]) + "%' " + Environment.NewLine; }
                }
            }
            // For example {cysalinYear: "2023", cysalinPayeeName: "a'b"} yields two lines, "AND
            // A.cysalinYear LIKE '%2023%' " and "AND A.cysalinPayeeName LIKE '%a''b%' ".
            return wWhere;
        }
        /// <summary>
        /// 取得該Table的所有Element
        /// </summary>
        /// <returns></returns>
        public IEnumerable<cysalinEstimateDTO> SelectAllData()
        {
// Empty select, where and order text with no parameters, so no filter or sort is requested and the
// row order is whatever the repository returns.
var ret = _cysalinEstimateRepository.SelectAnyData("", "", "", null);
return Mapper.Map<IEnumerable<cysalinEstimateDTO>>(ret);
        }
        /// <summary>
        /// 依keys取得元素
        /// </summary>
        /// <param name="ptsbEstimateNo"></param>
        /// <param name="ptsbYear"></param>
        /// <returns></returns>
        public IEnumerable<cysalinEstimateDTO> SelectDataByKeys(int ptsbYear,int ptsbEstimateNo)
        {
            if (string.IsNullOrEmpty(ptsbYear.ToString())) throw new ArgumentNullException("ptsbYear");
            if (string.IsNullOrEmpty(ptsbEstimateNo.ToString())) throw new ArgumentNullException("ptsbEstimateNo");
            // Key-only entity used as the lookup criteria; every other field keeps its default
            // value.
            var keys = new cysalinEstimate{ 
cysalinYear =ptsbYear,
cysalinEstimateNo =ptsbEstimateNo
			};
            var ret = _cysalinEstimateRepository.SelectData(keys);
            // Returns a sequence and not a single DTO, so a caller gets an empty sequence when
            // nothing matches.
            return Mapper.Map<IEnumerable<cysalinEstimateDTO>>(ret);
        }
        public int DeleteDataByKeys(int ptsbYear, int ptsbEstimateNo)
        {
            if (string.IsNullOrEmpty(ptsbYear.ToString())) throw new ArgumentNullException("ptsbYear");
            if (string.IsNullOrEmpty(ptsbEstimateNo.ToString())) throw new ArgumentNullException("ptsbEstimateNo");
            // The delete runs in its own scope, or joins an ambient one if the caller has opened
            // it.
            using (TransactionScope scope = new TransactionScope())
            {
                int ret = 0;
                try
                {
                    // Returns the count reported by the repository, which may be 0 when no row has
                    // these keys.
                    ret = _cysalinEstimateRepository.DeleteData(new cysalinEstimate{cysalinYear =ptsbYear,cysalinEstimateNo =ptsbEstimateNo});
                    scope.Complete();
                }
                catch (Exception ex)
                {
                    // Rethrowing skips Complete, so the scope is disposed without committing and
                    // the delete is rolled back.
                    throw;
                }
                return ret;
            }
        }
    }
}
