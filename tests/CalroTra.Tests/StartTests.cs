using System.Net;
using System.Text.RegularExpressions;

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
            var log = server.WaitFor("self-test returned: OK", TimeSpan.FromSeconds(30));
            Assert.Contains("Database found at: " + Path.Combine(server.DataFolder, "jalralor.db"), log);
            Assert.Contains("Database upgraded to 4", log);
            Assert.Contains("LICENSE TYPE: DEMO VERSION", log);
            Assert.Contains("Listening on URL http://*:" + ServerFixture.Port, log);
        }

        [Fact]
        public void ASecondCopyExitsWhileOneRuns()
        {
            var output = new List<string>();
            var second = ServerFixture.Start(Path.Combine(server.Root, "bin", "CalroTra"), "", server.Root, output);
            Assert.True(second.WaitForExit(30000));
            second.WaitForExit();
            Assert.NotEqual(0, second.ExitCode);
            lock (output) Assert.Contains(output, line => line.Contains("already running"));
        }

        [Fact]
        public async Task HomeShowsTheLicenceAndALinkForEachMode()
        {
            var html = await server.Http.GetStringAsync("/");
            Assert.Contains("DEMO VERSION", html);
            Assert.Contains("LICENSE FILE NOT FOUND", html);
            Assert.Contains("href=\"/PFD/Index/PFD\"", html);
            Assert.Contains("href=\"/PFD/Index/MFD\"", html);
        }

        [Fact]
        public async Task ThePfdPageFindsEveryFileItNames()
        {
            var html = await server.Http.GetStringAsync("/PFD/Index/PFD");
            var files = Regex.Matches(html, "(?:src|href)=\"(/[^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Contains("/js/flot421/curvedLines.js", files);
            foreach (var file in files)
            {
                Assert.True((await server.Http.GetAsync(file)).StatusCode == HttpStatusCode.OK, file);
            }
        }

        [Theory]
        [InlineData("/Error/Index/1", "Invalid license")]
        [InlineData("/Error/Index/2", "needs the licensed version")]
        [InlineData("/Error/Index/3", "Too many sessions")]
        [InlineData("/Error/Index", "Unknown error")]
        public async Task ErrorPagesShowTheirTemplate(string url, string text)
        {
            var html = await server.Http.GetStringAsync(url);
            Assert.Contains(text, html);
            if (url.EndsWith("/1"))
            {
                Assert.Contains("LICENSE FILE NOT FOUND", html);
            }
        }
    }
}
