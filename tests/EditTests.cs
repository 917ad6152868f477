/*
 * Drives the estimate edit page over HTTP as a signed-in user, then checks both its HTML and,
 * through host.Sql, the rows it writes. Each test opens the page with Open, which signs in a fresh
 * Browser and requests the Modify URL that Edit builds from the key parts. EditUrl rebuilds that
 * URL from a list page instead, so ListTests can follow a marked row into this screen. Saves go
 * through Browser.Click, which reposts the form with the given field changes, and Saved checks the
 * result. The shared database is reset before each test, so settings changed by one test do not
 * reach the next.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace EstimateTests
{
    /// <summary>
    /// The edit screen (Modify2.aspx), opened as the list's script opens it.
    /// </summary>
    [Collection("host")]
    public class EditTests
    {
        private readonly Host host;

        public EditTests(Host host)
        {
            this.host = host;
            // xUnit constructs the class once per test, so this reset runs before every test.
            // Without it, the setting updates and saves of one test would change what the next one
            // sees.
            host.ResetDb();
        }

        /// <summary>
        /// What the list's openEdit() opens for the row marked "V": its tooltip key as the view object.
        /// </summary>
        public static string EditUrl(Browser list)
        {
            // Finds the row whose first cell is a link reading V and takes its title attribute.
            // When no row is marked, Groups[1] is empty and the parsing below throws.
            string row = Regex.Match(list.Html, "<tr title=\"([^\"]*)\">\\s*<td><a [^>]*>V</a>").Groups[1].Value;
            // The decoded title is split on underscores into year, apply number, apply sequence,
            // decide number, decide sequence and word number, in that order; e.g. a title
            // 115_1_1_1_3_X gives Edit(115, 1, 1, 1, 3, "X").
            string[] k = HttpUtility.HtmlDecode(row).Split('_');
            return Edit(short.Parse(k[0]), int.Parse(k[1]), int.Parse(k[2]), int.Parse(k[3]), int.Parse(k[4]), k[5]);
        }

        public static string Edit(short year, int applyNo, int applySeq, int decideNo, int decideSeq, string wordNum)
        {
            // Builds the Keys JSON by hand, with numbers bare and the word number quoted, and then
            // percent-encodes all of it with Uri.EscapeDataString so the braces, quotes and CJK
            // text travel as one query value.
            string keys = "{\"cysalinYear\":" + year + ",\"cysalinApplyNo\":" + applyNo + ",\"cysalinApplySeq\":" + applySeq
                + ",\"cysalinDecideNo\":" + decideNo + ",\"cysalinDecideSeq\":" + decideSeq + ",\"cysalinApplyWordNum\":\"" + wordNum + "\"}";
            // FormStatus=Modify is parsed by basePage.FormStatus, ignoring case, into
            // PageFormStatus.Modify.
            return "/FrmzalneRel_cysalinEstimate/Modify2.aspx?MenuID=M001&FormStatus=Modify&Keys=" + Uri.EscapeDataString(keys);
        }


        /// <summary>
        /// Each call signs in through a new Browser, so it has its own session and cookies. Year
        /// 115 and decide number 1 are fixed; only applyNo, applySeq, decideSeq and wordNum vary
        /// between tests.
        /// </summary>
        private Browser Open(string user, int applyNo, int applySeq, int decideSeq, string wordNum)
        {
            var browser = new Browser(host, user);
            browser.Get(Edit(115, applyNo, applySeq, 1, decideSeq, wordNum));
            return browser;
        }

        /// <summary>
        /// A save succeeded when the page holds exactly one alert, the success text, plus the
        /// script written by basePage.PageCloseAndBack that sends the browser back to the list with
        /// WIN=1.
        /// </summary>
        private void Saved(Browser browser)
        {
            Assert.Equal(new[] { "資料更新成功！" }, browser.Alerts());
            Assert.Contains("location.href=\"Default.aspx?MenuID=M001&WIN=1\"", browser.Html);
        }

        [Fact]
        public void NoRightGetsOnlyTheAlert()
        {
            // U003 lacks the right to this unit, so the whole response is the alert script; Trim
            // drops surrounding whitespace before the exact comparison.
            var browser = Open("U003", 1, 1, 3, "府會字第1150001號");
            Assert.Equal("<script>alert(\"您沒有權限進入此單元。\");</script>", browser.Html.Trim());
        }

        [Fact]
        public void OpeningShowsTheDetailAndItsEstimates()
        {
            var browser = Open("U001", 1, 1, 3, "府會字第1150001號");
            // Suffix 01 is the mid-year row and 02 the year-end row; SavingAnAmountAddsTheEstimate
            // shows them stored as zalneRelype 0 and 1.
            Assert.Equal(new[] { "年中", "年底" }, new[] { browser.Text("labzalneRelype01"), browser.Text("labzalneRelype02") });
            Assert.Equal("丙公司", browser.Text("labtsbPayeeName02"));
            // The payee code is not shown as text but kept in the title attribute of the payee
            // label.
            Assert.Equal("C03", Browser.Attr(browser.Tag("labtsbPayeeName01"), "title"));
            Assert.Equal("80,000", browser.Text("labtsbMoney01"));
            string codes = Regex.Match(browser.Html, "ddloulOutlayCode02.*?</select>", RegexOptions.Singleline).Value;
            // Cuts the row 02 outlay drop-down out of the raw HTML, lists its option values in
            // order and checks which one is selected.
            Assert.Equal(new[] { "24410", "51010", "72010" }, Regex.Matches(codes, "value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("<option selected=\"selected\" value=\"51010\">", codes);
            Assert.Equal("20,000", Browser.Attr(browser.Tag("txttsbEstimateMoney01"), "value"));
            Assert.Equal("10,000", Browser.Attr(browser.Tag("txttsbEstimateMoney02"), "value"));
            // Full-width Ｏ and Ｘ mark passed and not passed; the pass box chkNo is checked only on
            // the passed row.
            Assert.Equal(new[] { "Ｏ", "Ｘ" }, new[] { browser.Text("labtsbPassFlag01"), browser.Text("labtsbPassFlag02") });
            Assert.Contains("checked=", browser.Tag("chkNo01"));
            Assert.DoesNotContain("checked=", browser.Tag("chkNo02"));
        }

        [Fact]
        public void OpenSettingAndRightDecideWhatMayBeEdited()
        {
            // An element counts as enabled when its opening tag lacks disabled=. Tag returns an
            // empty string for a missing element, which would also count as enabled, so absence is
            // checked separately with Assert.Empty.
            Func<Browser, string, bool> enabled = (b, id) => !b.Tag(id).Contains("disabled=");
            var browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            Assert.True(enabled(browser, "txttsbEstimateMoney01") && enabled(browser, "chkNo01") && enabled(browser, "chkDel01"));
            Assert.False(enabled(browser, "txttsbEstimateMoney02") || enabled(browser, "chkNo02") || enabled(browser, "chkDel02"));
            Assert.NotEmpty(browser.Tag("editTd00"));

            // With IsMidOrLast 1 the year-end row becomes editable and the mid-year row is locked,
            // the reverse of the sample setting.
            host.Sql("UPDATE cysalinOpenEstimateSetting SET IsMidOrLast = '1';");
            browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            Assert.True(enabled(browser, "txttsbEstimateMoney02") && enabled(browser, "chkDel02"));
            Assert.False(enabled(browser, "txttsbEstimateMoney01"));

            // Back to mid-year, but the mid period ended yesterday by SQLite date arithmetic, so
            // neither row may be edited and the save button is not rendered.
            host.Sql("UPDATE cysalinOpenEstimateSetting SET IsMidOrLast = '0', cysalinMidYEnd = date('now', '-1 day');");
            browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            Assert.False(enabled(browser, "txttsbEstimateMoney01") || enabled(browser, "txttsbEstimateMoney02"));
            Assert.Empty(browser.Tag("btnSave"));

            // Without a setting row the page alerts instead of offering rows.
            host.Sql("DELETE FROM cysalinOpenEstimateSetting;");
            browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            Assert.Equal(new[] { "請先至『估列開放設定』頁面設定相關資料。" }, browser.Alerts());

            // Restores the settings, so the checks that follow depend only on the user and the
            // detail opened.
            host.ResetDb();
            browser = Open("U002", 1, 1, 3, "府會字第1150001號");
            // U002 gets no edit cells and locked inputs on decide sequence 3 but may edit the
            // amount on sequence 2, so the right depends on the detail as well as the user.
            Assert.Empty(browser.Tag("editTd00"));
            Assert.Empty(browser.Tag("editTd01"));
            Assert.False(enabled(browser, "txttsbEstimateMoney01") || enabled(browser, "chkDel01"));
            browser = Open("U002", 1, 1, 2, "府會字第1150001號");
            Assert.True(enabled(browser, "txttsbEstimateMoney01"));
        }

        [Fact]
        public void SavingAnAmountAddsTheEstimate()
        {
            var browser = Open("U001", 1, 1, 1, "府會字第1150001號");
            // The amount is typed with a thousands separator; the stored 40000 shows the comma is
            // dropped.
            browser.Click("btnSave", "txttsbEstimateMoney01", "40,000");
            Saved(browser);
            // sqlite3 joins columns with |. The new row is a mid-year estimate (type 0) dated
            // 2026-06-30, login year 115 being 2026 (115 + 1911), created by U001 and not passed.
            Assert.Equal("0|40000|2026-06-30 00:00:00|1|D01|U001|0", host.Sql("SELECT zalneRelype, cysalinEstimateMoney, cysalinEstimateDate,"
                + " cysalinBgtKind, cysalinBgtDepCode, cysalinCreateUser, cysalinPassFlag FROM cysalinEstimate WHERE cysalinApplyNo = 1 AND cysalinDecideSeq = 1 AND cysalinApplySeq = 1;"));

            // Switching to year-end lets the same detail take a second row, of type 1.
            host.Sql("UPDATE cysalinOpenEstimateSetting SET IsMidOrLast = '1';");
            browser = Open("U001", 1, 1, 1, "府會字第1150001號");
            // chkNo02 posted as on marks the new year-end estimate passed, so the pass flag and
            // pass user are stored with it.
            browser.Click("btnSave", "txttsbEstimateMoney02", "30000", "chkNo02", "on");
            Saved(browser);
            Assert.Equal("1|30000|2026-12-31 00:00:00|1|U001|72010", host.Sql("SELECT zalneRelype, cysalinEstimateMoney, cysalinEstimateDate, cysalinPassFlag,"
                + " cysalinPassUser, cysalinOutlayCode FROM cysalinEstimate WHERE cysalinApplyNo = 1 AND cysalinApplySeq = 1 AND cysalinDecideSeq = 1 AND zalneRelype = '1';"));
        }

        [Fact]
        public void MoneyRulesRefuseTheSave()
        {
            // Each case opens a detail as applyNo, applySeq, decideSeq and types one amount. The
            // expected texts refuse an empty or zero amount, a total above the approved money
            // (100,001 over 100,000), and on apply 2 a total above the countersign remainder
            // (290,000 over 280,000).
            var cases = new[]
            {
                new { Open = new object[] { 1, 1, 1 }, Field = "txttsbEstimateMoney01", Value = "", Msg = "請輸入估列金額！" },
                new { Open = new object[] { 1, 1, 1 }, Field = "txttsbEstimateMoney01", Value = "0", Msg = "請輸入估列金額！" },
                new { Open = new object[] { 1, 1, 1 }, Field = "txttsbEstimateMoney01", Value = "100001", Msg = "估列總金額(100,001)不得大於核定金額(100,000)！" },
                new { Open = new object[] { 2, 1, 1 }, Field = "txttsbEstimateMoney01", Value = "290000", Msg = "估列總金額(290,000)不得大於會簽餘額(280,000)！" },
            };
            // Row count and money sum taken before the refused posts; the last assert compares
            // against them to show no case wrote anything.
            string before = host.Sql("SELECT COUNT(*), SUM(cysalinEstimateMoney) FROM cysalinEstimate;");
            foreach (var c in cases)
            {
                var browser = Open("U001", (int)c.Open[0], (int)c.Open[1], (int)c.Open[2], "x");
                browser.Click("btnSave", c.Field, c.Value);
                Assert.Equal(new[] { c.Msg }, browser.Alerts());
            }
            // On decide sequence 3 the year-end amount is capped by the approved remainder, so
            // 45,000 over 40,000 is refused.
            host.Sql("UPDATE cysalinOpenEstimateSetting SET IsMidOrLast = '1';");
            var yearEnd = Open("U001", 1, 1, 3, "府會字第1150001號");
            yearEnd.Click("btnSave", "txttsbEstimateMoney02", "45000");
            Assert.Equal(new[] { "年底估列金額(45,000)不得大於核定餘額(40,000)！" }, yearEnd.Alerts());
            yearEnd = Open("U001", 1, 1, 2, "府會字第1150001號");
            yearEnd.Click("btnSave", "txttsbEstimateMoney02", "110000");
            // Typing 110,000 yields a total of 160,000, so 50,000 of other estimates on this
            // detail already count toward the 150,000 limit.
            Assert.Equal(new[] { "估列總金額(160,000)不得大於核定金額(150,000)！" }, yearEnd.Alerts());
            Assert.Equal(before, host.Sql("SELECT COUNT(*), SUM(cysalinEstimateMoney) FROM cysalinEstimate;"));
        }

        [Fact]
        public void InterestApplySetsTheDetailMoneyToPaidPlusEstimates()
        {
            var browser = Open("U001", 2, 1, 1, "府教字第1150002號");
            browser.Click("btnSave", "txttsbEstimateMoney01", "50000");
            Saved(browser);
            // With 50,000 typed, the expected 70,000 leaves 20,000 coming from the detail's paid
            // amount and other estimates.
            Assert.Equal("70000", host.Sql("SELECT cysalinMoney FROM cysalinDecideDtl WHERE cysalinApplyNo = 2 AND cysalinDecideSeq = 1;"));
        }

        [Fact]
        public void ChangingAnEstimateSavesAmountAndPass()
        {
            var browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            // Changes the mid-year amount and ticks the pass box in one post; the pass user and
            // pass date are filled, the date compared with today through SQLite's date().
            browser.Click("btnSave", "txttsbEstimateMoney01", "70,000", "chkNo01", "on");
            Saved(browser);
            Assert.Equal("0|70000|1|U001|" + DateTime.Now.ToString("yyyy-MM-dd"), host.Sql("SELECT zalneRelype, cysalinEstimateMoney, cysalinPassFlag,"
                + " cysalinPassUser, date(cysalinPassDTime) FROM cysalinEstimate WHERE cysalinApplyNo = 1 AND cysalinApplySeq = 1 AND cysalinDecideSeq = 2;"));

            browser = Open("U001", 1, 1, 2, "府會字第1150001號");
            // A null value drops chkNo01 from the post, as a browser omits an unchecked box. This
            // clears the pass flag, pass user and pass time, while the amount stays.
            browser.Click("btnSave", "chkNo01", null);
            Saved(browser);
            Assert.Equal("70000|0||", host.Sql("SELECT cysalinEstimateMoney, cysalinPassFlag, cysalinPassUser, cysalinPassDTime FROM cysalinEstimate"
                + " WHERE cysalinApplyNo = 1 AND cysalinApplySeq = 1 AND cysalinDecideSeq = 2;"));
        }

        [Fact]
        public void DeleteRemovesTheEstimateUnlessItHasAnOffset()
        {
            var browser = Open("U001", 1, 2, 1, "府會字第1150001號");
            browser.Click("btnSave", "chkDel01", "on");
            // Apply sequence 2 has an offset, so the delete is refused and the row stays. The
            // alert ends in a newline that Browser.Alerts restores through Regex.Unescape.
            Assert.Equal(new[] { "已有沖銷估列資料，無法刪除！\n" }, browser.Alerts());
            Assert.Equal("1", host.Sql("SELECT COUNT(*) FROM cysalinEstimate WHERE cysalinApplyNo = 1 AND cysalinApplySeq = 2;"));

            browser = Open("U001", 1, 1, 3, "府會字第1150001號");
            browser.Click("btnSave", "chkDel01", "on");
            Saved(browser);
            // Deleting the mid-year row of decide sequence 3 leaves only its year-end row of
            // 10,000.
            Assert.Equal("1|10000|0", host.Sql("SELECT zalneRelype, cysalinEstimateMoney, cysalinPassFlag FROM cysalinEstimate"
                + " WHERE cysalinApplyNo = 1 AND cysalinApplySeq = 1 AND cysalinDecideSeq = 3 ORDER BY zalneRelype;"));
        }

        [Fact]
        public void BudgetCheckAlertsWhereTheApplyIsOver()
        {
            var browser = Open("U001", 5, 1, 2, "府會字第1150005號");
            browser.Click("btnSave", "txttsbEstimateMoney01", "10000");
            // The save still goes through, but it is preceded by two alerts: one says the word
            // number's approved estimate total, overall and for outlay codes starting with 72,
            // exceeds the approved money. The success alert comes last.
            Assert.Equal(new[] { "文號府會字第1150005號已核定估列總額(90,000)大於核定金額(80,000)！",
                "文號府會字第1150005號支出科目72開頭已核定估列總額(90,000)大於核定金額(80,000)！", "資料更新成功！" }, browser.Alerts());
        }
    }
}
