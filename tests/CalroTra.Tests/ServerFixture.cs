using System.Diagnostics;
using System.Net;
using System.Net.Http;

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
        public static string RepoRoot { get; } = FindRepoRoot();
        public static string ProjectFolder => Path.Combine(RepoRoot, "002_CalroTra", "src", "CalroTra");
        // The program's own build output, in the configuration of this test build (bin/<configuration>/net10.0).
        public static string ProgramOutput => Path.Combine(ProjectFolder, "bin", new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name, "net10.0");

        private readonly List<string> log = new List<string>();
        private Process server;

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

            server = Start(Path.Combine(Root, "bin", "CalroTra"), "", Root, log);
            Http = new HttpClient(new HttpClientHandler { UseCookies = true, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:" + Port) };
            WaitFor("Listening on URL", TimeSpan.FromSeconds(60));
            var until = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try { Http.GetAsync("/Error/Test").Result.EnsureSuccessStatusCode(); break; }
                catch when (DateTime.Now < until) { Thread.Sleep(250); }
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
            try { Directory.Delete(Root, true); } catch { }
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
            while (!Directory.Exists(Path.Combine(dir.FullName, "002_CalroTra")))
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
