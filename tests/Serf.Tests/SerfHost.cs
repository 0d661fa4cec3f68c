using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// Brings Serf up once for the tests with the project's start command (serf-start: the SQL
    /// stand-in on a new, empty database, the mail server, the Mono FastCGI host and nginx), or uses
    /// the one already answering on 127.0.0.1:8080, and talks to it as a browser does.
    /// </summary>
    public class SerfHost : IDisposable
    {
        public const string Site = "http://127.0.0.1:8080/";
        public const string Address = Site + "Default.aspx";
        public const string ConnectionString = "Server=127.0.0.1,14330;Database=serf;User ID=serf;Password=serf;";
        public static readonly string Root = FindRoot();
        public readonly string MailFolder = Path.Combine(Root, "run", "mail", "new");
        Process process;
        readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        public SerfHost()
        {
            client.Timeout = TimeSpan.FromMinutes(2);
            if (Answers()) return;
            var start = new ProcessStartInfo("bash", "serf-start") { WorkingDirectory = Root, UseShellExecute = false };
            start.EnvironmentVariables["SERF_DATA"] = Path.Combine(Path.GetTempPath(), "serf-test-" + Guid.NewGuid().ToString("N"));
            process = Process.Start(start);
            for (int i = 0; i < 300 && !Answers(); i++)
            {
                Assert.False(process.HasExited, "serf-start ended before Serf answered");
                Thread.Sleep(1000);
            }
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Serf.csproj"))) dir = dir.Parent;
            return dir.FullName;
        }

        bool Answers()
        {
            try { return client.GetAsync(Address).Result.StatusCode == HttpStatusCode.OK; }
            catch (Exception) { return false; }
        }

        /// <summary>GET Default.aspx?command and return the page.</summary>
        public string Get(string command)
        {
            return client.GetStringAsync(Address + "?" + command).Result;
        }

        /// <summary>GET another page of the site folder.</summary>
        public string GetPage(string path)
        {
            return client.GetStringAsync(Site + path).Result;
        }

        /// <summary>POST the form fields (name, value, name, value ...) to Default.aspx?command.</summary>
        public string Post(string command, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < fields.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            var response = client.PostAsync(Address + "?" + command, new FormUrlEncodedContent(pairs)).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Log on through the logon form of the home page.</summary>
        public string LogOn(string name, string password)
        {
            return Post("HomePage", "Name", name, "Password", password);
        }

        /// <summary>The first column of the first row, read straight from the database.</summary>
        public object Scalar(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            client.Dispose();
            if (process == null || process.HasExited) return;
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(30000);
        }
    }

    [CollectionDefinition("Serf")]
    public class SerfCollection : ICollectionFixture<SerfHost> { }
}
