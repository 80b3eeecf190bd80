/*
 * Checks the program's start-up against the shared running server. It covers the log lines written
 * at start, a second copy refusing to run, the home page, and that every file the PFD page links
 * loads. It also covers the error pages and the answer to a request that throws. One test works
 * in-process instead, on a private copy of the master database. It points
 * aviatorContext.database_path at that copy before it calls SkScConfig.UpdateDatabase.
 */
using System.Net;
using System.Text.RegularExpressions;
using CalroTra.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // Issue 2: the start, the home page and the error pages.
    [Collection("server")]
    public class StartTests
    {
        private readonly ServerFixture server;

        public StartTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void StartUpgradesTheDatabaseRunsAsDemoAndPassesTheSelfTest()
        {
            // The returned log is the log at the moment the self-test line shows, and the other
            // lines must already be in it.
            var log = server.WaitFor("self-test returned: OK", TimeSpan.FromSeconds(30));
            // The path inside the fixture's temporary Data folder shows the program found the
            // copy, not the working copy.
            Assert.Contains("Database found at: " + Path.Combine(server.DataFolder, "jalralor.db"), log);
            Assert.Contains("Database upgraded to 4", log);
            Assert.Contains("LICENSE TYPE: DEMO VERSION", log);
            // The fixture rewrote the port in appsettings.json, so this checks that the setting
            // was read.
            Assert.Contains("Listening on URL http://*:" + ServerFixture.Port, log);
        }

        [Fact]
        public void ASecondCopyExitsWhileOneRuns()
        {
            var output = new List<string>();
            // The same executable and the same root as the running server, so both would claim the
            // same place.
            var second = ServerFixture.Start(Path.Combine(server.Root, "bin", "CalroTra"), "", server.Root, output);
            Assert.True(second.WaitForExit(30000));
            // WaitForExit without a timeout also waits for the redirected output handlers to
            // finish, so output is complete before it is read.
            second.WaitForExit();
            Assert.NotEqual(0, second.ExitCode);
            // Locked because the output handlers add lines from other threads.
            lock (output) Assert.Contains(output, line => line.Contains("already running"));
        }

        [Fact]
        public async Task HomeShowsTheLicenceAndALinkForEachMode()
        {
            var html = await server.Http.GetStringAsync("/");
            Assert.Contains("DEMO VERSION", html);
            // The temporary root holds no licence file, so the home page reports one missing.
            Assert.Contains("LICENSE FILE NOT FOUND", html);
            Assert.Contains("href=\"/PFD/Index/PFD\"", html);
            Assert.Contains("href=\"/PFD/Index/MFD\"", html);
        }

        [Fact]
        public async Task ThePfdPageFindsEveryFileItNames()
        {
            var html = await server.Http.GetStringAsync("/PFD/Index/PFD");
            // Only root-relative src and href values starting with "/" are collected.
            var files = Regex.Matches(html, "(?:src|href)=\"(/[^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
            // Makes sure the pattern actually found the page's files, so an empty list cannot pass
            // the loop below.
            Assert.Contains("/js/flot421/curvedLines.js", files);
            foreach (var file in files)
            {
                // The file path is the failure message, naming the first file that did not load.
                Assert.True((await server.Http.GetAsync(file)).StatusCode == HttpStatusCode.OK, file);
            }
        }

        // What a request threw goes to the log; the client gets the status and a plain message.
        [Fact]
        public async Task ARequestThatThrowsAnswersAPlainMessage()
        {
            // DocumentContent without its query values throws inside the program, producing the
            // 500.
            var response = await server.Http.GetAsync("/Data/DocumentContent");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("Internal Server Error", (string)JObject.Parse(await response.Content.ReadAsStringAsync())["Message"]);
            server.WaitFor("[GlobalExceptionHandler  StackTrace]", TimeSpan.FromSeconds(30));
        }

        // In-process, as the licence tests: the upgrade runs only at the program's start. The fourth step adds a
        // column that this database already has, so it fails, and the three steps before it stay done.
        [Fact]
        public void AFailedUpgradeStepKeepsTheVersionOfTheStepsBeforeIt()
        {
            // A folder of its own, apart from the fixture's root, so the shared server's database
            // is untouched.
            var folder = Path.Combine(Path.GetTempPath(), "calrotra-upgrade-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.Copy(Path.Combine(ServerFixture.ProjectFolder, "Data", "jalralor_master.db"), Path.Combine(folder, "jalralor.db"));
                // The context opens whatever file this static path names, so the steps below act
                // on the copy.
                aviatorContext.database_path = Path.Combine(folder, "jalralor.db");
                using (var ctx = new aviatorContext())
                {
                    // Adding HasJetA ahead of the upgrade makes the fourth step's ALTER fail.
                    ctx.Database.ExecuteSqlRaw("ALTER TABLE 'airports' ADD 'HasJetA' INTEGER DEFAULT 0;");
                }
                Assert.ThrowsAny<Exception>(() => SkScConfig.UpdateDatabase());
                // The version stays 3: steps one to three were recorded, and the failed fourth was
                // not.
                Assert.Equal("3", SkScConfig.getSetting("DATABASE", "VERSION"));
            }
            finally
            {
                // Runs whether or not the asserts pass, removing the copied database.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Each row gives an error page URL and a text its template must show; the last row has no
        /// code.
        /// </summary>
        [Theory]
        [InlineData("/Error/Index/1", "Invalid license")]
        [InlineData("/Error/Index/2", "needs the licensed version")]
        [InlineData("/Error/Index/3", "Too many sessions")]
        [InlineData("/Error/Index", "Unknown error")]
        public async Task ErrorPagesShowTheirTemplate(string url, string text)
        {
            var html = await server.Http.GetStringAsync(url);
            Assert.Contains(text, html);
            // Only the invalid-licence page also shows the licence state.
            if (url.EndsWith("/1"))
            {
                Assert.Contains("LICENSE FILE NOT FOUND", html);
            }
        }
    }
}
