using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using CalroTra.Models;

namespace CalroTra
{
    public class Program
    {
        private static int port = 7667;

        private static string url { get; set; }

        public static void Main(string[] args)
        {
            // This handler is registered first so that failures during the startup steps below are
            // also logged.
            AppDomain.CurrentDomain.UnhandledException += (sender, eventArgs) =>
            {
                Exception exception = (Exception)eventArgs.ExceptionObject;
                SkScLogger.LogException(exception, "GLOBAL", "ERROR");
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            };

            // Our own process is skipped so a single running copy does not detect itself.
            int currentProcessId = Process.GetCurrentProcess().Id;
            Process[] processes = Process.GetProcesses();
            if (processes.Length != 0)
            {
                foreach (Process process in processes)
                {
                    if (process.Id != currentProcessId)
                    {
                        // && binds tighter than ||, so this matches any process named
                        // calrotra*, or a dotnet host whose main window title starts with
                        // calrotra. The exit happens before InitLogger runs, so the line is written at once.
                        if (process.ProcessName.ToLower().StartsWith("calrotra") || process.ProcessName.ToLower().Contains("dotnet") && process.MainWindowTitle.ToLower().StartsWith("calrotra"))
                        {
                            SkScLogger.doLog("JalraLor server is already running, exiting this process.", "INFO");
                            Environment.Exit(-109);
                            return;
                        }
                    }
                }
            }

            SkScLogger.InitLogger();
            SkScLogger.Log("OS " + RuntimeInformation.OSDescription, "INFO");
            SkScLogger.Log("JalraLor for " + SkyConnect.staticSkyInterface.simulatorName + " " + SkScLogger.SkScVersion, "INFO");
            SkScConfig.InitConfig();
            // The database path is resolved before CheckDatabase runs.
            aviatorContext.GetDatabasePath();
            SkScConfig.CheckDatabase();
            SkScConfig.GetLicense();
            SkScPadsCore.Start();
            if (SkScPadsCore.padControllerRunning)
            {
                SkScLogger.Log("JalraLorPads Interface Enabled", "INFO");
            }
            SkScConfig.CheckPresets();
            SkScConfig.GetMaps();
            SkScConfig.GetProfiles();
            if (SkScConfig.isEGPWSActive)
            {
                SkScLogger.Log("Initializing elevation database...", "INFO");
                NetGlobe.NetGlobeRepository.init(SkScConfig.elevationEGPWSPath);
            }

            // The configured value replaces the field default, and both BuildWebHost and the
            // self-test read the field.
            port = SkScConfig.getInt("server:port", 7667);
            url = string.Format("http://*:{0}", port);
            SkScLogger.Log("Listening on URL " + url, "INFO");

            if (SkScConfig.licenseValid)
            {
                SkyConnect.staticSkyInterface.skyInterface.Start();
                SkyConnect.staticSkyInterface.skyPlayer.setStatusChangeEvent(SkyConnect.staticSkyInterface._wmp_StatusChange);
                SkyConnect.staticSkyInterface.skyKeyHook = new SkyConnect.SkyKeyHook();
                SkyConnect.staticSkyInterface.keyHookStart();
            }

            try
            {
                Task.Factory.StartNew(() =>
                {
                    // Gives Kestrel time to start listening, since Run() below blocks this thread
                    // and this task runs alongside it.
                    Thread.Sleep(5000);
                    SkScLogger.Log("Performing host self-test", "INFO");
                    try
                    {
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port.ToString() + "/Error/Test");
                        // Disabling the proxy keeps the loopback request from going through any
                        // system proxy.
                        request.Proxy = null;
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.ASCII))
                            {
                                string content = reader.ReadToEnd();
                                SkScLogger.Log(string.Format("{0} self-test returned: {1}", url, content), "INFO");
                            }

                            bool launchBrowser = false;
                            string launchCmd = string.Empty;
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                launchBrowser = SkScConfig.getBool("CalroTra:launchBrowserWindows", false);
                                launchCmd = SkScConfig.getString("CalroTra:launchCmdWindows", "");
                            }
                            // Only one platform check can match, so launchBrowser and launchCmd
                            // stay false and empty on any other OS.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                            {
                                launchBrowser = SkScConfig.getBool("CalroTra:launchBrowserOsx", false);
                                launchCmd = SkScConfig.getString("CalroTra:launchCmdOsx", "");
                            }
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                            {
                                launchBrowser = SkScConfig.getBool("CalroTra:launchBrowserLinux", false);
                                launchCmd = SkScConfig.getString("CalroTra:launchCmdLinux", "");
                            }

                            if (launchBrowser)
                            {
                                try
                                {
                                    // By default the page of the port the server listens on.
                                    string launchUrl = SkScConfig.getString("CalroTra:launchUrl", "http://localhost:" + port);
                                    OpenUrl(launchCmd, launchUrl);
                                    SkScLogger.Log("launchBrowser : " + launchUrl, "INFO");
                                }
                                catch (Exception ex)
                                {
                                    SkScLogger.LogException(ex, "Launch browser", "ERROR");
                                }
                            }
                        }
                        else
                        {
                            SkScLogger.Log(string.Format("{0} self-test returned, but with status: {1}", url, response.StatusDescription), "INFO");
                        }
                        response.Close();
                        response.Dispose();
                    }
                    catch (Exception ex)
                    {
                        SkScLogger.Log(string.Format("{0} self-test unavailable: {1}", url, ex.Message), "INFO");
                    }
                });

                SkScLogger.Log("Starting host...", "INFO");
                BuildWebHost(args).Run();
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "Main BuildWebHost", "ERROR");
            }

            // This runs after the host stops, or after BuildWebHost throws, and it runs whether or
            // not the licence check started these components.
            SkyConnect.staticSkyInterface.skyInterface.Stop();
            SkyConnect.staticSkyInterface.keyHookStop();
            SkScLogger.Log("Normal Exit", "INFO");
        }

        public static IWebHost BuildWebHost(string[] args)
        {
            return WebHost.CreateDefaultBuilder(args)
                .UseKestrel()
                .UseContentRoot(SkScConfig.WorkingDirectory)
                .UseIISIntegration()
                .UseStartup<Startup>()
                .UseUrls(url)
                .Build();
        }

        public static void OpenUrl(string cmd, string url)
        {
            try
            {
                // On .NET Core, Process.Start with a bare URL usually throws because
                // UseShellExecute defaults to false, so the per-OS fallback below normally runs.
                Process.Start(url);
            }
            catch
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // A command without a colon, such as "chrome", gets a trailing space so the
                    // URL becomes a separate argument. A protocol prefix containing a colon is
                    // joined directly to the URL.
                    if (cmd.IndexOf(":") < 0)
                    {
                        cmd += " ";
                    }
                    // cmd.exe treats & as a command separator, so ^ escapes it and query strings
                    // stay intact. For example, "a?x=1&y=2" becomes "a?x=1^&y=2".
                    url = url.Replace("&", "^&");
                    Process.Start(new ProcessStartInfo("cmd", "/c start " + cmd + url) { CreateNoWindow = true });
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    Process.Start(cmd, url);
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    Process.Start(cmd, url);
                }
                else
                {
                    // On other platforms the original error is rethrown, and the caller logs it as
                    // a browser launch failure.
                    throw;
                }
            }
        }
    }
}
