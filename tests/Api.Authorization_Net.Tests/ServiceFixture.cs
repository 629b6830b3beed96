/*
 * Starts a clean copy of the service once for the whole test collection. It wipes leftover image,
 * storage and mail folders, rebuilds the ErpClient and Branch1 SQLite files from schema plus seed
 * SQL, runs host/start, and polls until a request succeeds. Tests then reach the service through
 * the static Send, Get, Home and PostHome helpers, which share one HttpClient and wrap each answer
 * in a Response, and read or change the databases through Sql. Dispose interrupts the host after
 * the last test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Api.Authorization_Net.Tests
{
    // fresh databases from db/*.sql and seed/*.sql, then the service from the README's start command
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Five levels above the test output folder, the directory holding db, src, tests and host.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public static readonly string AppData = Path.Combine(Root, "src", "App_Data");
        /// <summary>
        /// RecoveryTests expects exactly one .eml here, so the folder is deleted at start to drop
        /// mail from earlier runs.
        /// </summary>
        public const string MailFolder = "/tmp/Api.Authorization_Net/mail";
        private readonly Process host;
        /// <summary>
        /// Shared by every helper; relative paths such as Login/GetToken resolve against its base
        /// address.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        public ServiceFixture()
        {
            Directory.CreateDirectory(AppData);
            foreach (var folder in new[] { Path.Combine(AppData, "EmployeesImage"), Path.Combine(Root, ".host", "azurite"), MailFolder })
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            // The second argument picks the schema file, so Branch1 is built from Branch.sql.
            CreateDatabase("ErpClient", "ErpClient");
            CreateDatabase("Branch1", "Branch");
            Directory.CreateDirectory(Path.Combine(AppData, "Erp", "Images"));
            // Both logo files exist under Erp/Images before the host starts.
            File.WriteAllBytes(Path.Combine(AppData, "Erp", "Images", "Cairo_Logo.png"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(AppData, "Erp", "Images", "Branch1_Logo.png"), new byte[] { 4, 5, 6 });

            host = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "host", "start")) { UseShellExecute = false });
            // 240 tries with half-second sleeps give the host roughly two minutes, plus request
            // time, before the fixture gives up.
            for (var i = 0; i < 240; i++)
            {
                try
                {
                    // .Result wraps a refused connection in AggregateException, which is caught so
                    // polling continues; a non-success status also keeps it waiting.
                    if (Client.GetAsync("Authorization/GetBranches?clientCode=0&serverName=x&databaseName=ErpClient").Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException) { }
                Thread.Sleep(500);
            }
            throw new TimeoutException("the service did not start");
        }

        public void Dispose()
        {
            // kill -INT sends SIGINT to the bash process running host/start, then the fixture
            // waits up to 30 seconds for it to exit.
            Process.Start("kill", "-INT " + host.Id).WaitForExit();
            host.WaitForExit(30000);
        }

        private static void CreateDatabase(string name, string schema)
        {
            var path = Path.Combine(AppData, name + ".db");
            // File.Delete does nothing when the file is missing, so a first run needs no check.
            File.Delete(path);
            var seed = File.ReadAllText(Path.Combine(Root, "tests", "Api.Authorization_Net.Tests", "seed", name + ".sql"));
            // Replaces each {enc:text} placeholder with the encrypted text, so {enc:abc} becomes
            // Encrypt("abc") and seeded values arrive already encrypted.
            seed = Regex.Replace(seed, @"\{enc:([^}]*)\}", m => DALTATO.Encryption.Encryption.Encrypt(m.Groups[1].Value));
            // Schema and seed run as one script in a single sqlite3 call.
            Sql(name, File.ReadAllText(Path.Combine(Root, "db", schema + ".sql")) + seed);
        }

        // runs SQL on a database with sqlite3 and gives back its output lines
        public static string[] Sql(string database, string sql)
        {
            var sqlite = Process.Start(new ProcessStartInfo("sqlite3", Path.Combine(AppData, database + ".db"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            sqlite.StandardInput.Write(sql);
            // Closing stdin ends the script, so sqlite3 runs it and exits.
            sqlite.StandardInput.Close();
            var output = sqlite.StandardOutput.ReadToEnd();
            var error = sqlite.StandardError.ReadToEnd();
            sqlite.WaitForExit();
            // Any text on stderr fails the calling test with that text as the message, even if
            // some output came back.
            Assert.True(error.Length == 0, error);
            // Empty lines are dropped, so "1\n2\n" gives ["1","2"], and a statement with no output
            // gives an empty array.
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static async Task<Response> Send(HttpMethod method, string path, object body = null, string token = null,
            int? actionBy = null, string scheme = "Bearer", string lang = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue(scheme, token);
            if (actionBy != null)
                request.Headers.Add("actionBy", actionBy.ToString());
            if (lang != null)
                request.Headers.Add("lang", lang);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await Client.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            return new Response
            {
                Status = response.StatusCode,
                Reason = response.ReasonPhrase,
                Json = text.Length == 0 ? null : JToken.Parse(text)
            };
        }

        public static Task<Response> Get(string path, string token = null, int? actionBy = null, string lang = null) =>
            Send(HttpMethod.Get, path, null, token, actionBy, lang: lang);

        /// <summary>
        /// Fetched by the first Home or PostHome call and reused for the rest of the run; tests in
        /// one collection run one at a time.
        /// </summary>
        private static string ahmedToken;

        // a Home route as user 1 (ahmed) calls it
        public static async Task<Response> Home(string path, string lang = null) =>
            await Get("Home/" + path, ahmedToken ?? (ahmedToken = await Token("ahmed", "Secret#1")), 1, lang);

        /// <summary>
        /// Like Home but posts a JSON body, with the same cached token and the same actionBy header
        /// of 1.
        /// </summary>
        public static async Task<Response> PostHome(string path, object body) =>
            await Send(HttpMethod.Post, "Home/" + path, body, ahmedToken ?? (ahmedToken = await Token("ahmed", "Secret#1")), 1);

        public static async Task<string> Token(string userName, string password)
        {
            // Escaping turns '#' into %23; left raw, it would start a URL fragment and cut the
            // password off.
            var response = await Get($"Login/GetToken?userName={userName}&password={Uri.EscapeDataString(password)}");
            Assert.Equal(HttpStatusCode.OK, response.Status);
            return (string)response.Json["Token"];
        }
    }

    public class Response
    {
        public HttpStatusCode Status { get; set; }
        public string Reason { get; set; }
        public JToken Json { get; set; }
        /// <summary>
        /// A bare JSON string is the message itself, and an object gives its Message field. For
        /// example, "x" gives x, {"Message":"No data exist"} gives No data exist, and a null Json
        /// gives null.
        /// </summary>
        public string Message => Json?.Type == JTokenType.String ? (string)Json : (string)Json?["Message"];
    }

    /// <summary>
    /// Ties the "service" name to ServiceFixture, so every class marked with that collection shares
    /// one fixture instance, created before the first test and disposed after the last.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
