/*
 * Starts the web site for the tests and gives them a browser to drive it. Host copies the built
 * web root into a private temporary directory, launches start.sh on free loopback ports and polls
 * until the sign-in page answers. One Host is shared by every class in the "host" collection and
 * lives until xUnit disposes it. Sql feeds SQL to sqlite3 on the site's database file, and ResetDb
 * reloads the schema and sample rows through it. Browser keeps a cookie session and the last
 * page's URL and HTML, and rebuilds the form post from that HTML so tests change only the fields
 * they name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace EstimateTests
{
    /// <summary>
    /// The real host (start.sh: nginx and fastcgi-mono-server4) on free loopback ports, serving a copy
    /// of the built web root with its own database; every test starts from the schema and sample rows.
    /// </summary>
    public class Host : IDisposable
    {
        /// <summary>
        /// Four levels above the test binaries' directory, used as the root for start.sh, the web
        /// source and the SQL scripts.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// A new name per Host, so separate runs never share files; Dispose deletes the directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "estimate-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        public readonly string BaseUrl;
        /// <summary>
        /// The database inside the copied web root; Sql runs against this path.
        /// </summary>
        private string Db { get { return Path.Combine(dir, "web/App_Data/estimate.db"); } }

        /// <summary>
        /// Binds to port 0 on loopback so the OS picks a free port, reads it, then releases it for
        /// start.sh to bind.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public Host()
        {
            // Private as a checkout in root's home: nginx's workers (nobody, under root) cannot reach its files.
            Run("mkdir -p '" + dir + "' && chmod 700 '" + dir + "' && cp -r '" + Path.Combine(Repo, "zalneRel.Web/src") + "' '" + dir + "/web' && rm -rf '" + dir + "/web/App_Data'");
            // Two separate free ports: PORT for the site in BaseUrl and FASTCGI_PORT for the
            // backend.
            int port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port;
            // setsid makes start.sh lead a new process group, so Dispose can signal the whole
            // group, nginx and the mono server included, through this process's id.
            var info = new ProcessStartInfo("setsid", "bash '" + Path.Combine(Repo, "start.sh") + "'") { UseShellExecute = false };
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["WEB_ROOT"] = Path.Combine(dir, "web");
            info.EnvironmentVariables["RUN_DIR"] = Path.Combine(dir, "run");
            info.EnvironmentVariables["NO_BUILD"] = "1";
            process = Process.Start(info);
            using (var client = new HttpClient())
            {
                // Polls once a second. Connection failures surface from .Result as
                // AggregateException and are swallowed until three minutes have passed, then
                // rethrown.
                for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000))
                {
                    try { if (client.GetAsync(BaseUrl + "/stubs/SignIn.aspx").Result.IsSuccessStatusCode) break; }
                    catch (AggregateException) { if (DateTime.Now > end) throw; }
                }
            }
        }

        private static string Run(string command)
        {
            // Double quotes are escaped so the command reaches bash -c as one argument; only
            // standard output is captured.
            var info = new ProcessStartInfo("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // A non-zero exit fails the calling test, naming the command.
                Assert.True(p.ExitCode == 0, command + " failed");
                return output.Trim();
            }
        }

        /// <summary>
        /// Runs SQL on the site's database; returns the output of sqlite3.
        /// </summary>
        public string Sql(string sql)
        {
            // SQL goes through a file on stdin rather than the command line, so its quotes and
            // newlines need no shell escaping. The one q.sql is reused, which works while calls
            // run one at a time.
            File.WriteAllText(Path.Combine(dir, "q.sql"), sql);
            // sqlite3's default output is one line per row with columns joined by | and NULL as
            // empty; Run trims the final newline.
            return Run("sqlite3 '" + Db + "' < '" + Path.Combine(dir, "q.sql") + "'");
        }

        public void ResetDb()
        {
            // Schema and sample rows run in one sqlite3 call; test constructors call this so each
            // test starts from the same data.
            Sql(File.ReadAllText(Path.Combine(Repo, "zalneRel.Web/db/schema.sql")) + File.ReadAllText(Path.Combine(Repo, "zalneRel.Web/db/sample.sql")));
        }

        public void Dispose()
        {
            // The negative id makes kill signal the whole process group that setsid created.
            Run("kill -- -" + process.Id);
            process.WaitForExit();
            Run("rm -rf '" + dir + "'");
        }
    }

    /// <summary>
    /// xUnit gives every class marked [Collection("host")] the same Host and runs those classes one
    /// after another, which the shared database needs.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }

    /// <summary>
    /// One person's browser: keeps the session cookie and posts a page's form back as the browser
    /// would (hidden fields, enabled inputs and selections, and the changes given).
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// The cookie container carries the session cookie from sign-in to later requests.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
        private readonly string baseUrl;
        /// <summary>
        /// URL of the last response after redirects; relative URLs in Get and Post resolve against
        /// it.
        /// </summary>
        public Uri Url;
        /// <summary>
        /// HTML of the last response, read by Fields, Tag, Text and Alerts; tests may set it to
        /// repost an earlier page.
        /// </summary>
        public string Html;

        public Browser(Host host, string userNo = null, string unitNo = "D01", int year = 115)
        {
            baseUrl = host.BaseUrl;
            // Without a user no sign-in happens, and the session stays anonymous.
            if (userNo != null) Get("/stubs/SignIn.aspx?UserNo=" + userNo + "&UserName=" + userNo + "&UnitNo=" + unitNo + "&Year=" + year);
        }

        private string Send(HttpResponseMessage response)
        {
            // Any non-success status fails the test, showing the status and body.
            Assert.True(response.IsSuccessStatusCode, response.StatusCode + ": " + response.Content.ReadAsStringAsync().Result);
            Url = response.RequestMessage.RequestUri;
            return Html = response.Content.ReadAsStringAsync().Result;
        }

        public string Get(string url)
        {
            // Before the first response Url is null, so the base URL is used; e.g.
            // "?MenuID=M001&pageIndex=0" resolves against the current page's path.
            return Send(client.GetAsync(new Uri(Url ?? new Uri(baseUrl), url)).Result);
        }

        public static Dictionary<string, string> Fields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
            {
                string tag = m.Value, type = Attr(tag, "type") ?? "text", name = Attr(tag, "name");
                // Skips what a browser leaves out of a post: unnamed or disabled inputs, and
                // submit or button inputs, whose value goes only when clicked (Click adds it).
                if (name == null || tag.Contains("disabled=") || type == "submit" || type == "button") continue;
                if (type == "checkbox" && !tag.Contains("checked=")) continue;
                // An input without value posts "", and a checked box without value posts "on"; a
                // later input with the same name overwrites an earlier one.
                fields[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                if (m.Groups[1].Value.Contains("disabled=")) continue;
                // Takes the option marked selected, else the first option, else an empty value.
                // The patterns expect selected before value exactly as written.
                Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
                fields[Attr(m.Groups[1].Value, "name")] = option.Success ? HttpUtility.HtmlDecode(option.Groups[1].Value) : "";
            }
            return fields;
        }

        public static string Attr(string tag, string name)
        {
            // Whitespace must precede the name, so a longer attribute name ending in it does not
            // match. Matching is case-sensitive, the value is HTML-decoded, and the result is null
            // when absent.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>
        /// Posts the form to its action, or to url where given (a link's PostBackUrl).
        /// </summary>
        public string Post(Dictionary<string, string> changes, string url = null)
        {
            var fields = Fields(Html);
            foreach (var change in changes)
            {
                // A null change removes the field, e.g. to post a checkbox as unchecked.
                if (change.Value == null) fields.Remove(change.Key);
                else fields[change.Key] = change.Value;
            }
            // Action of the first form tag, resolved against Url.
            string action = url ?? Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
            return Send(client.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(fields)).Result);
        }

        public string Click(string button, params string[] changes)
        {
            // The button's name must be in the post for the server to see its click. Fields drops
            // submit inputs, so it is added here with any value.
            var dict = new Dictionary<string, string> { { button, "x" } };
            // changes are name, value pairs; an odd count throws on the missing value.
            for (int i = 0; i < changes.Length; i += 2) dict[changes[i]] = changes[i + 1];
            return Post(dict);
        }

        public List<string> Alerts()
        {
            // Every alert("...") in the page in order, with JavaScript escapes such as \n turned
            // back into characters by Regex.Unescape.
            return Regex.Matches(Html, "alert\\(\"(.*?)\"\\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToList();
        }

        /// <summary>
        /// The opening tag of the element with this id.
        /// </summary>
        public string Tag(string id)
        {
            // Empty string when no element has that id.
            return Regex.Match(Html, "<[^>]*\\sid=\"" + id + "\"[^>]*>").Value;
        }

        public string Text(string id)
        {
            // Decoded text right after the opening tag up to the next '<'; empty when the id is
            // absent or a child tag comes first.
            return HttpUtility.HtmlDecode(Regex.Match(Html, "\\sid=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
        }
    }
}
