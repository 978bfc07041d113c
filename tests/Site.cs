/*
 * Shared support for the end-to-end tests. Repo finds the repository root by walking up from the
 * test binaries, makes unique temporary directories, runs external commands, and builds SQLite
 * databases and blank encoded images. Site copies MVCWeb/src into a temporary directory, drops
 * generated data from the copy, picks free ports, points Web.config's SMTP port at one of them,
 * launches start.sh and polls /Home/About until it answers OK. SiteCollection makes one Site
 * shared by every class in the "site" collection, Browser sends requests with its own cookies and
 * returns each answer as a Page, and Html pulls image sources out of returned markup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MVCWeb.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Repo
    {
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Climbs parent directories until one holds an MVCWeb folder. If it passes the file system
        /// root without a match, GetDirectoryName returns null and Path.Combine throws, and that
        /// failure surfaces on the first use of Repo.
        /// </summary>
        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "MVCWeb"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string TempDir()
        {
            // The N format gives 32 hex digits without hyphens, so each call returns a new, empty
            // directory.
            string dir = Path.Combine(Path.GetTempPath(), "hoacrm-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Standard output is read to its end before standard error, and the two are returned
        /// joined in that order once the process exits. Entries in environment override inherited
        /// variables of the same name.
        /// </summary>
        public static string Run(string file, string arguments, IDictionary<string, string> environment = null)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (environment != null) foreach (var pair in environment) info.EnvironmentVariables[pair.Key] = pair.Value;
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        // A database made from App_Data/HOACRM.sql, which HOACRMDataContext's parameterless
        // constructor then opens.
        public static void UseNewDatabase(string dataDirectory)
        {
            // sqlite3 reads the SQL script on standard input and writes HOACRM.db into
            // dataDirectory. Both paths sit inside single quotes in the bash command, so they must
            // not contain a single quote themselves.
            Run("bash", "-c \"sqlite3 '" + dataDirectory + "/HOACRM.db' < '" + Root + "/MVCWeb/src/App_Data/HOACRM.sql'\"");
            // The DataDirectory value belongs to this application domain, and Site.Db sets the
            // same key. Whichever of the two ran last decides which database a new data context
            // opens.
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
        }

        public static byte[] Png(int width, int height)
        {
            return Encoded(width, height, ImageFormat.Png);
        }

        public static byte[] Jpeg(int width, int height)
        {
            return Encoded(width, height, ImageFormat.Jpeg);
        }

        /// <summary>
        /// Saves a blank bitmap of the requested size in the given format and returns the encoded
        /// bytes. Upload tests use it when they need a real image of known dimensions.
        /// </summary>
        private static byte[] Encoded(int width, int height, ImageFormat format)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// The web site started as the README does (MVCWeb/start.sh), from a copy of the site with
    /// a fresh database, on free ports.
    /// </summary>
    public class Site : IDisposable
    {
        public readonly string SiteDir;
        public readonly string BaseUrl;
        private readonly Process _process;

        public Site()
        {
            string work = Repo.TempDir();
            SiteDir = Path.Combine(work, "site");
            // The copy drops obj, Uploads, Gallery, the database, membership.tsv and Mail, so
            // state left by a build or an earlier run does not reach this site.
            Repo.Run("bash", "-c \"cp -r '" + Repo.Root + "/MVCWeb/src' '" + SiteDir + "' && rm -rf '" + SiteDir + "'/obj '" + SiteDir + "'/Uploads '" + SiteDir + "'/Gallery '" + SiteDir + "'/App_Data/HOACRM.db '" + SiteDir + "'/App_Data/membership.tsv '" + SiteDir + "'/App_Data/Mail\"");
            // Each FreePort call releases its port before returning, so start.sh can bind the
            // three ports it receives as PORT, FCGI_PORT and SMTP_PORT.
            int port = FreePort(), fcgiPort = FreePort(), smtpPort = FreePort();
            string config = Path.Combine(SiteDir, "Web.config");
            // Only the literal port="2525" is replaced, so a Web.config without it keeps its own
            // port.
            File.WriteAllText(config, File.ReadAllText(config).Replace("port=\"2525\"", "port=\"" + smtpPort + "\""));
            BaseUrl = "http://127.0.0.1:" + port;

            // exec replaces the wrapping shell with start.sh. Its output goes to site.log in the
            // work directory and its standard input is /dev/null.
            var info = new ProcessStartInfo("bash", "-c \"exec bash '" + Repo.Root + "/MVCWeb/start.sh' > '" + work + "/site.log' 2>&1 < /dev/null\"") { UseShellExecute = false };
            info.EnvironmentVariables["SITE_DIR"] = SiteDir;
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["FCGI_PORT"] = fcgiPort.ToString();
            info.EnvironmentVariables["SMTP_PORT"] = smtpPort.ToString();
            _process = Process.Start(info);

            // Polls up to 240 times at 500 ms intervals, about two minutes in all. It then asserts
            // once more, so a site that never answers fails the constructor.
            for (int i = 0; i < 240 && !Answers(); i++) Thread.Sleep(500);
            Assert.Equal(HttpStatusCode.OK, new Browser(this).Get("/Home/About").Status);
        }

        /// <summary>
        /// Send blocks on the task, so a refused connection while the site starts arrives as
        /// AggregateException. That counts as not ready, as does any status other than OK.
        /// </summary>
        private bool Answers()
        {
            try
            {
                return new Browser(this).Get("/Home/About").Status == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        /// <summary>
        /// Port 0 lets the system choose a free loopback port. The listener is stopped at once, so
        /// only the number is kept.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Setting DataDirectory on every call points each new data context at the copy's App_Data,
        /// even if UseNewDatabase changed the key earlier. The caller disposes the context.
        /// </summary>
        public HOACRMDataContext Db()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(SiteDir, "App_Data"));
            return new HOACRMDataContext();
        }

        /// <summary>
        /// The LogOn result is not checked, so a failed sign-in shows up later in the calling
        /// test's own assertions.
        /// </summary>
        public Browser Admin()
        {
            var browser = new Browser(this);
            browser.LogOn("admin", "admin123");
            return browser;
        }

        private int _counter;

        /// <summary>
        /// An atomically incremented counter plus six hex digits of a new GUID keeps names apart in
        /// the shared database. For example, the first call Unique("Banner") gives Banner1 followed
        /// by six hex digits.
        /// </summary>
        public string Unique(string prefix)
        {
            return prefix + Interlocked.Increment(ref _counter) + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        /// <summary>
        /// Creates a community with a new owner and manager through Community/Create and returns
        /// its id; owner and manager sign in with password "secret1".
        /// </summary>
        public int CreateCommunity(Browser admin, string name, string owner, string manager, byte[] image = null, string imageName = "logo.png")
        {
            // A null owner or manager is posted as an empty field, and the image part is added
            // only when image is given.
            var fields = new[] { "Name", name, "CompanyId", "1", "UserId", "", "ManagerId", "", "NewUserId", owner ?? "", "NewUserPassword", "secret1",
                "NewManagerId", manager ?? "", "NewManagerPassword", "secret1", "IsRedirectToView", "true" };
            var response = admin.PostFiles("/Community/Create", fields, image == null ? null : new[] { "Image", imageName }, image);
            Assert.Equal(HttpStatusCode.Found, response.Status);
            // The id is read back by name, and the largest id is taken if the name was used
            // before, so the newest community is returned.
            using (var db = Db()) return db.Communities.Where(c => c.Name == name).Max(c => c.CommunityId);
        }

        public void Dispose()
        {
            // Stopping the Mono server ends start.sh, whose exit stops nginx and the SMTP stand-in.
            Repo.Run("pkill", "-TERM -f '/applications=/:" + SiteDir + "'");
            // Waits up to 30 seconds for start.sh to exit, without throwing if it is still
            // running.
            _process.WaitForExit(30000);
        }
    }

    /// <summary>
    /// Classes marked [Collection("site")] receive this one Site through their constructors. xUnit
    /// creates it before the first of them runs and disposes it after the last.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>
    /// Body holds the bytes decoded as UTF-8, whatever the content type. Location is null when the
    /// response has no Location header.
    /// </summary>
    public class Page
    {
        public HttpStatusCode Status;
        public string Body;
        public string Location;
        public byte[] Bytes;
        public HttpResponseMessage Response;
    }

    /// <summary>
    /// One user's browser: its own cookies, redirects not followed.
    /// </summary>
    public class Browser
    {
        private readonly Site _site;
        private readonly HttpClient _client;

        public Browser(Site site)
        {
            _site = site;
            // AllowAutoRedirect is off, so a 302 comes back as Found with its Location, which many
            // assertions check.
            _client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        }

        private Page Send(HttpRequestMessage request)
        {
            // Blocks on the task, so network failures surface as AggregateException.
            var response = _client.SendAsync(request).Result;
            byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            return new Page
            {
                Status = response.StatusCode,
                Bytes = bytes,
                Body = System.Text.Encoding.UTF8.GetString(bytes),
                Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString,
                Response = response
            };
        }

        private string Url(string path)
        {
            // Absolute addresses, such as an image source taken from a page, are used as they are.
            // Other paths are appended to BaseUrl.
            return path.StartsWith("http") ? path : _site.BaseUrl + path;
        }

        public Page Get(string path, string acceptEncoding = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Url(path));
            // The header is added without validation so it is sent exactly as given. The handler
            // does not decompress, so Bytes hold the body as it was sent.
            if (acceptEncoding != null) request.Headers.TryAddWithoutValidation("Accept-Encoding", acceptEncoding);
            return Send(request);
        }

        // Fields are name, value pairs.
        public Page Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // fields must have an even length, because a trailing name without a value throws
            // IndexOutOfRangeException. No fields at all give an empty form body.
            for (int i = 0; i < fields.Length; i += 2) pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Send(new HttpRequestMessage(HttpMethod.Post, Url(path)) { Content = new FormUrlEncodedContent(pairs) });
        }

        // A multipart form; file is { field name, file name } with its content.
        public Page PostFiles(string path, string[] fields, string[] file, byte[] content)
        {
            var form = new MultipartFormDataContent();
            // Names are wrapped in quotes here so the Content-Disposition parameters go out
            // quoted. content is read only when file is not null.
            for (int i = 0; i < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), "\"" + fields[i] + "\"");
            if (file != null) form.Add(new ByteArrayContent(content), "\"" + file[0] + "\"", "\"" + file[1] + "\"");
            return Send(new HttpRequestMessage(HttpMethod.Post, Url(path)) { Content = form });
        }

        public Page LogOn(string userName, string password)
        {
            return Post("/Account/LogOn", "userName", userName, "password", password, "rememberMe", "false", "returnUrl", "");
        }

        public void SelectCommunity(int communityId)
        {
            Assert.Equal(HttpStatusCode.Found, Get("/SelectCommunity/Index/" + communityId).Status);
        }

        public Bitmap Image(string url)
        {
            // Decodes the response bytes with GDI+, and a body that is not an image makes the
            // Bitmap constructor throw. The stream stays open, as Bitmap needs it.
            return new Bitmap(new MemoryStream(Get(url).Bytes));
        }
    }

    public static class Html
    {
        public static string ImageSource(string body, string containing)
        {
            // Takes the src from each img tag, quoted with either ' or ", in page order. It
            // returns the first source containing the given text, and First throws if none does.
            return Regex.Matches(body, "<img[^>]*src=['\"]([^'\"]*)['\"]").Cast<Match>().Select(m => m.Groups[1].Value).First(src => src.Contains(containing));
        }
    }
}
