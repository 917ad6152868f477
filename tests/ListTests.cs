/*
 * Exercises the list page of estimate details: who may enter, which rows and values it shows, each
 * search criterion, the department right, paging, row selection, clearing, and the way into the
 * edit screen and back. The helpers read the page the way its script would: Payees lists the payee
 * cells, ClickSelect replays a select link's post-back, and PageLink rebuilds the pager's links
 * from divPagination's attributes. Searches post the form with btnSearch. Paging and returning
 * from the edit screen are GETs that rely on the criteria the server keeps per page in the session
 * (basePage.SearchValue).
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EstimateTests
{
    /// <summary>
    /// The list screen (Default.aspx), signed in through the stand-in for year 115.
    /// </summary>
    [Collection("host")]
    public class ListTests
    {
        /// <summary>
        /// Opened with MenuID M001, the same menu the edit screen's return URL carries.
        /// </summary>
        public const string List = "/FrmzalneRel_cysalinEstimate/Default.aspx?MenuID=M001";
        private readonly Host host;

        public ListTests(Host host)
        {
            this.host = host;
            host.ResetDb();
        }

        public static List<string> Payees(Browser browser)
        {
            // Text of every cell ending in 公司, in page order, used here as the payee column.
            return Regex.Matches(browser.Html, "<td>([^<]*公司)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// Clicks the select link of the row at index: posts the form, with the link as the event
        /// target, to the link's PostBackUrl (the arguments of its WebForm_DoPostback call).
        /// </summary>
        public static void ClickSelect(Browser browser, int index)
        {
            // The index-th link whose id contains hlkSelect, counting from 0 on the current page;
            // ElementAt throws when there are fewer.
            string link = Regex.Matches(browser.Html, "<a id=\"[^\"]*hlkSelect[^>]*>").Cast<Match>().ElementAt(index).Value;
            // After decoding the tag so quotes appear literally, the first and third quoted
            // arguments of the post-back call are the event target and the URL to post to.
            Match args = Regex.Match(System.Web.HttpUtility.HtmlDecode(link), "WebForm_DoPostback\\(\"([^\"]*)\",\"[^\"]*\",\"([^\"]*)\"");
            // Posts the current form with __EVENTTARGET set, as the page's post-back script does.
            browser.Post(new Dictionary<string, string> { { "__EVENTTARGET", args.Groups[1].Value } }, args.Groups[2].Value);
        }

        /// <summary>
        /// The link the page's script draws for page index i from divPagination's attributes, or null.
        /// </summary>
        public static string PageLink(Browser browser, int i)
        {
            string div = browser.Tag("divPagination");
            int size = int.Parse(Browser.Attr(div, "PageSize")), count = int.Parse(Browser.Attr(div, "ItemsCount"));
            // No link past the last page or for the page shown. With PageSize 10 and ItemsCount
            // 14, i = 1 gives a link (10 < 14) while i = 2 gives null (20 ≥ 14); PageIndex is
            // zero-based.
            if (i * size >= count || i == int.Parse(Browser.Attr(div, "PageIndex"))) return null;
            // Query only, so Browser.Get resolves it against the list page's path.
            return "?MenuID=" + Browser.Attr(browser.Tag("hdfMenuID"), "value") + "&pageIndex=" + i;
        }

        [Fact]
        public void NoRightGetsOnlyTheAlert()
        {
            // A user without the right and a browser that never signed in both get only the alert.
            foreach (var browser in new[] { new Browser(host, "U003"), new Browser(host) })
            {
                browser.Get(List);
                Assert.Equal("<script>alert(\"您沒有權限進入此單元。\");</script>", browser.Html.Trim());
            }
        }

        [Fact]
        public void ListsTheYearWithMoneyEstimatesAndPassFlags()
        {
            var browser = new Browser(host, "U001");
            browser.Get(List);
            // Ten payee rows on the first page out of 14 items.
            Assert.Equal(10, Payees(browser).Count);
            Assert.Equal("14", Browser.Attr(browser.Tag("divPagination"), "ItemsCount"));
            Assert.DoesNotContain("寅公司", browser.Html);
            Assert.Equal("30,000", browser.Text("GridView1_ctl03_lbltsbPayMoney_1"));
            Assert.Equal("中：50,000", browser.Text("GridView1_ctl03_lbltsbEstimateMoney_1"));
            // The title holds the estimate date in ROC form; 115/06/30 is 2026-06-30.
            Assert.Equal("115/06/30", Browser.Attr(browser.Tag("GridView1_ctl03_lbltsbEstimateMoney_1"), "title"));
            Assert.Equal("中：Ｘ", browser.Text("GridView1_ctl03_lbltsbPassFlag_1"));
            // A detail with both estimates shows them in one cell, mid-year above year-end,
            // separated by <br/>.
            Assert.Contains(">中：20,000<br/>底：10,000<", browser.Html);
            Assert.Contains(">中：Ｏ<br/>底：Ｘ<", browser.Html);
            Assert.Equal(new[] { "", "P01", "P02" }, Regex.Matches(Regex.Match(browser.Html, "ddltsbPlanCode.*?</select>", RegexOptions.Singleline).Value,
                "value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void EachCriterionNarrowsTheList()
        {
            var browser = new Browser(host, "U001");
            string page = browser.Get(List);
            var cases = new Dictionary<string, string[]>
            {
                { "txttsbPayeeName=丙", new[] { "丙公司" } },
                { "txttsbDecideDate=115/03/02", new[] { "甲公司", "乙公司" } },
                { "txttsbWorkUserNo=002", new[] { "戊公司", "己公司", "庚公司", "辛公司", "壬公司" } },
                { "txttsbApplyWordNum=1150005", new[] { "卯公司", "辰公司" } },
                { "ddltsbWorkUnitNo=D02", new[] { "戊公司", "己公司", "庚公司", "辛公司", "壬公司" } },
                { "ddltsbPlanCode=P02", new[] { "丙公司", "戊公司", "己公司", "庚公司", "辛公司", "壬公司" } },
                { "txttsbTrustSubsidyName=丁", new[] { "癸公司", "子公司", "丑公司" } },
                { "ddltsbPassFlag=1", new[] { "丙公司", "丁公司", "卯公司" } },
            };
            foreach (var c in cases)
            {
                // Resets to the unfiltered page so each post carries only its own criterion;
                // otherwise the previous result's filled fields would be posted too.
                browser.Html = page;
                string[] criterion = c.Key.Split('=');
                // criterion[0] is the field name and criterion[1] the value typed or selected.
                browser.Click("btnSearch", criterion[0], criterion[1]);
                Assert.Equal(c.Value, Payees(browser));
            }
        }

        [Fact]
        public void OnlyRightTwoChoosesTheDepartment()
        {
            var other = new Browser(host, "U002", "D02");
            other.Get(List);
            // For U002 the department list is disabled and fixed on D02, and only D02's five rows
            // show.
            Assert.Contains("disabled=", other.Tag("ddltsbWorkUnitNo"));
            Assert.Contains("<option selected=\"selected\" value=\"D02\">", other.Html);
            Assert.Equal(5, Payees(other).Count);
            // Fields leaves the disabled list out, but Click posts D01 anyway. The rows stay those
            // of D02, so the server keeps this user's department.
            other.Click("btnSearch", "ddltsbWorkUnitNo", "D01");
            Assert.Equal(new[] { "戊公司", "己公司", "庚公司", "辛公司", "壬公司" }, Payees(other));

            var manager = new Browser(host, "U001");
            manager.Get(List);
            Assert.DoesNotContain("disabled=", manager.Tag("ddltsbWorkUnitNo"));
            // For U001 the list is enabled and starts on its first, empty option.
            Assert.Equal("", Browser.Fields(manager.Html)["ddltsbWorkUnitNo"]);
        }

        [Fact]
        public void PageLinksKeepTheSearch()
        {
            var browser = new Browser(host, "U001");
            browser.Get(List);
            // Every name contains 公司, so the search matches every listed row and needs a second
            // page.
            browser.Click("btnSearch", "txttsbPayeeName", "公司");
            // The GET of page 1 carries no criteria; the result and the refilled text box show
            // they come from the session.
            browser.Get(PageLink(browser, 1));
            Assert.Equal(new[] { "子公司", "丑公司", "卯公司", "辰公司" }, Payees(browser));
            Assert.Equal("公司", Browser.Fields(browser.Html)["txttsbPayeeName"]);

            browser.Click("btnSearch", "txttsbPayeeName", "丙");
            // One match fits on one page, so no link to page 1 exists.
            Assert.Null(PageLink(browser, 1));
            // Returning to page 0 keeps the narrower search.
            browser.Get("?MenuID=M001&pageIndex=0");
            Assert.Equal(new[] { "丙公司" }, Payees(browser));
        }

        [Fact]
        public void SelectMarksTheRowAndKeepsThePage()
        {
            var browser = new Browser(host, "U001");
            browser.Get(List + "&pageIndex=1");
            ClickSelect(browser, 2);
            // Only the selected row's link reads V and the page stays on the same four rows; index
            // 2 is the third row of the second page.
            Assert.Equal(new[] { "選取", "選取", "V", "選取" }, Regex.Matches(browser.Html, "hlkSelect[^>]*>([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Equal(new[] { "子公司", "丑公司", "卯公司", "辰公司" }, Payees(browser));
        }

        [Fact]
        public void ClearEmptiesTheCriteria()
        {
            var manager = new Browser(host, "U001");
            manager.Get(List);
            manager.Click("btnSearch", "txttsbPayeeName", "丙", "ddltsbWorkUnitNo", "D02", "ddltsbPlanCode", "P02", "ddltsbPassFlag", "1");
            manager.Click("btnSearchClear");
            var fields = Browser.Fields(manager.Html);
            // Clear posts without criteria, and every field comes back empty for U001.
            Assert.Equal(new[] { "", "", "", "" }, new[] { fields["txttsbPayeeName"], fields["ddltsbWorkUnitNo"], fields["ddltsbPlanCode"], fields["ddltsbPassFlag"] });

            var other = new Browser(host, "U002", "D02");
            other.Get(List);
            other.Click("btnSearch", "txttsbPayeeName", "庚");
            other.Click("btnSearchClear");
            Assert.Equal("", Browser.Fields(other.Html)["txttsbPayeeName"]);
            // For U002 the text field empties but the department stays D02.
            Assert.Contains("<option selected=\"selected\" value=\"D02\">", other.Html);
        }

        [Fact]
        public void SelectedRowOpensTheEditScreenAndCloseComesBack()
        {
            var browser = new Browser(host, "U001");
            browser.Get(List);
            browser.Click("btnSearch", "ddltsbPlanCode", "P02");
            ClickSelect(browser, 2);
            // Opens the edit screen from the selected row's title, as the page's openEdit does.
            browser.Get(EditTests.EditUrl(browser));
            Assert.Equal("己公司", browser.Text("labtsbPayeeName01"));
            Assert.Equal("30,000", Browser.Attr(browser.Tag("txttsbEstimateMoney01"), "value"));

            // The edit screen's return URL; with WIN=1 the list restores the P02 search and shows
            // all six P02 rows.
            browser.Get("Default.aspx?MenuID=M001&WIN=1");
            Assert.Equal("P02", Browser.Fields(browser.Html)["ddltsbPlanCode"]);
            Assert.Equal(6, Payees(browser).Count);
        }
    }
}
