using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace CalroTra.Tests
{
    // Starts the built program once, as `dotnet run` would, in a folder of its own: the program finds
    // Data/ and wwwroot/ by walking up from its executable, so the run never touches the working copy.
    public class ServerFixture : IDisposable
    {
        public const int Port = 17667;
        public const int LicensePort = 17668;
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "calrotra-test-" + Guid.NewGuid().ToString("N"));
        public string DataFolder => Path.Combine(Root, "Data");
        public HttpClient Http { get; }
        public CookieContainer Cookies { get; } = new CookieContainer();
        public static string RepoRoot { get; } = FindRepoRoot();
        public static string ProjectFolder => Path.Combine(RepoRoot, "src", "CalroTra");
        // The program's own build output, in the configuration of this test build (bin/<configuration>/net10.0).
        public static string ProgramOutput => Path.Combine(ProjectFolder, "bin", new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name, "net10.0");

        // The height, in metres, of the GLOBE cells around the stand-in aircraft (KSEA, tile e10g).
        public const short ElevationMetres = 120;

        private readonly List<string> log = new List<string>();
        public readonly List<string> LicenseLog = new List<string>();
        private Process server;
        public Process LicenseServer { get; private set; }

        public ServerFixture()
        {
            Directory.CreateDirectory(DataFolder);
            File.Copy(Path.Combine(ProjectFolder, "Data", "jalralor_master.db"), Path.Combine(DataFolder, "jalralor_master.db"));
            CopyFolder(Path.Combine(ProjectFolder, "Data", "presets"), Path.Combine(DataFolder, "presets"));
            CopyFolder(Path.Combine(ProjectFolder, "Data", "profiles"), Path.Combine(DataFolder, "profiles"));
            CopyFolder(Path.Combine(ProjectFolder, "wwwroot"), Path.Combine(Root, "wwwroot"));
            File.WriteAllText(Path.Combine(Root, "appsettings.json"), File.ReadAllText(Path.Combine(ProjectFolder, "appsettings.json"))
                .Replace("7667", Port.ToString()).Replace("7668", LicensePort.ToString()));
            CopyFolder(ProgramOutput, Path.Combine(Root, "bin"));

            // isEGPWSActive looks for a10g; e10g holds the aircraft's position. Sparse files, filled only near it.
            var tiles = Path.Combine(DataFolder, "elevation", "all10");
            Directory.CreateDirectory(tiles);
            WriteTile(Path.Combine(tiles, "a10g"), 4800, 90, -180, 0, 0, 0, 0);
            WriteTile(Path.Combine(tiles, "e10g"), 6000, 50, -180, 47.0, 48.0, -123.0, -122.0, ElevationMetres);

            StartLicenseServer();
            server = Start(Path.Combine(Root, "bin", "CalroTra"), "", Root, log);
            Http = new HttpClient(new HttpClientHandler { UseCookies = true, CookieContainer = Cookies }) { BaseAddress = new Uri("http://127.0.0.1:" + Port) };
            WaitFor("Listening on URL", TimeSpan.FromSeconds(60));
            var until = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try { Http.GetAsync("/Error/Test").Result.EnsureSuccessStatusCode(); break; }
                catch when (DateTime.Now < until) { Thread.Sleep(250); }
            }
        }

        // Runs one SQL statement, with the values as parameters $p0, $p1, ..., on the program's database; returns its rows.
        public List<object[]> Sql(string sql, params object[] values)
        {
            using var connection = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(DataFolder, "jalralor.db") + ";Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("$p" + i, values[i]);
            }
            var rows = new List<object[]>();
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        // Starts the licence stand-in and waits until it answers.
        public void StartLicenseServer()
        {
            var dll = Path.Combine(RepoRoot, "stubs", "LicenseServer", "bin", new DirectoryInfo(ProgramOutput).Parent.Name, "net10.0", "LicenseServer.dll");
            LicenseServer = Start("dotnet", "\"" + dll + "\" " + LicensePort, Root, LicenseLog);
            using var client = new HttpClient();
            var until = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try { client.GetAsync("http://127.0.0.1:" + LicensePort + "/").Wait(); break; }
                catch when (DateTime.Now < until) { Thread.Sleep(100); }
            }
        }

        public string LicenseLogText
        {
            get { lock (LicenseLog) return string.Join("\n", LicenseLog); }
        }

        // A GLOBE tile of the given rows (10800 columns, 16-bit little-endian, from its north-west corner at
        // north/west), zero but for the cells between the given latitudes and longitudes.
        public static void WriteTile(string file, int rows, double north, double west, double lat0, double lat1, double lon0, double lon1, short metres = 0)
        {
            using (var stream = new FileStream(file, FileMode.Create))
            {
                stream.SetLength(10800L * rows * 2);
                var value = BitConverter.GetBytes(metres);
                for (int row = (int)((north - lat1) * 120); row < (int)((north - lat0) * 120); row++)
                {
                    for (int col = (int)((lon0 - west) * 120); col < (int)((lon1 - west) * 120); col++)
                    {
                        stream.Position = (row * 10800L + col) * 2;
                        stream.Write(value, 0, 2);
                    }
                }
            }
        }

        public static Process Start(string file, string arguments, string workingDirectory, List<string> output)
        {
            var info = new ProcessStartInfo(file, arguments) { WorkingDirectory = workingDirectory, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true, UseShellExecute = false };
            var process = new Process { StartInfo = info };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        public string Log
        {
            get { lock (log) return string.Join("\n", log); }
        }

        // Waits until the program's log holds the text; returns the log.
        public string WaitFor(string text, TimeSpan timeout)
        {
            var until = DateTime.Now + timeout;
            while (!Log.Contains(text) && DateTime.Now < until)
            {
                Thread.Sleep(100);
            }
            Assert.True(Log.Contains(text), "The log never showed '" + text + "':\n" + Log);
            return Log;
        }

        public void Dispose()
        {
            try { server.Kill(true); server.WaitForExit(10000); } catch { }
            try { LicenseServer.Kill(true); } catch { }
            try { Directory.Delete(Root, true); } catch { }
        }

        // The widgets that the DevExtreme builders rendered into a page, as "id.widget": the widget's div followed by the
        // script that creates it, in the page or in a (JSON-escaped) template at any depth.
        public static HashSet<string> Widgets(string html)
        {
            html = Regex.Replace(html, @"\\+u([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            return Regex.Matches(html, @"<div id=""(\w+)""></div>(?:<% DevExpress\.aspnet\.createComponent\(""(\w+)""|<script>jQuery\(function \(\$\) \{ DevExpress\.aspnet\.setTemplateEngine\(\); \$\(""#\w+""\)\.(\w+)\()")
                .Select(m => m.Groups[1].Value + "." + m.Groups[2].Value + m.Groups[3].Value).ToHashSet();
        }

        // Runs a script in node; returns what it printed.
        public static string Node(string script)
        {
            var node = Process.Start(new ProcessStartInfo("node") { RedirectStandardInput = true, RedirectStandardOutput = true });
            node.StandardInput.Write(script);
            node.StandardInput.Close();
            return node.StandardOutput.ReadToEnd();
        }

        public static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dir.Replace(source, target));
            }
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, file.Replace(source, target), true);
            }
        }

        private static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "CalroTra")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
