/*
 * Drives the program's activation pages over HTTP through the shared server fixture. Its checks
 * read the licence server's log, where a change in the request count shows whether a form reached
 * that server. All tests in the "server" collection share one running program and licence server,
 * so a test that stops the licence server restarts it before it returns. The licence-reading test
 * is different: it calls GetLicense in this process against a copied database, after setting the
 * database path and installation id statically.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using CalroTra.Models;

namespace CalroTra.Tests
{
    // Issue 7: the activation pages against the licence server stand-in, which refuses everything.
    // /Activate/Confirmation is not tested: it ends the program 10 seconds after rendering (ActivateController.Confirmation).
    [Collection("server")]
    public class ActivationTests
    {
        private readonly ServerFixture server;

        public ActivationTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Sends the four activation fields as a URL-encoded form and returns the response body
        /// without checking the status code.
        /// </summary>
        private async Task<string> Post(string acode, string fname, string email, string email2)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "acode", acode }, { "fname", fname }, { "email", email }, { "email2", email2 } });
            var response = await server.Http.PostAsync("/Activate/Activate", form);
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task StorePurchaseShowsTheFormAndTheInstallationId()
        {
            var log = server.WaitFor("LICENSE TYPE", TimeSpan.FromSeconds(30));
            // Takes the id from the last INSTALLATIONID line in the log; Last throws if the log
            // holds none.
            var id = Regex.Matches(log, "INSTALLATIONID ([0-9A-F]{32})").Last().Groups[1].Value;
            var html = await server.Http.GetStringAsync("/Activate/StorePurchase");
            Assert.Contains(id, html);
            // The form must carry the same four field names that Post sends.
            foreach (var field in new[] { "acode", "fname", "email", "email2" })
            {
                Assert.Contains("name=\"" + field + "\"", html);
            }
        }

        [Theory]
        [InlineData("", "Ann Pilot", "ann@example.com", "ann@example.com", "Please enter all required fields")]
        [InlineData("SERIAL-1", "Ann Pilot", "ann@example.com", "bob@example.com", "Email fields do not match")]
        [InlineData("SERIAL-1", "Ann Pilot", "ann@example.com", "ann@example.com", "Invalid serial number, please contact support.")]
        public async Task ActivationFormShowsItsResult(string acode, string fname, string email, string email2, string result)
        {
            // Counts activation requests in the licence log before posting, so the final check
            // looks only at the difference.
            var requests = Regex.Matches(server.LicenseLogText, "/gate/Activation/").Count;
            var html = await Post(acode, fname, email, email2);
            Assert.Contains(result, html);
            // Gives the licence server time to write a request to its log before the count is
            // taken again.
            Thread.Sleep(200);
            // Only input that passes both local checks reaches the server: the empty code (first
            // case) and the mismatched emails (second case) add 0, and the third case adds 1.
            Assert.Equal(requests + (acode != "" && email == email2 ? 1 : 0), Regex.Matches(server.LicenseLogText, "/gate/Activation/").Count);
        }

        [Fact]
        public async Task ActivationWithTheServerDownShowsTheErrorMessage()
        {
            // Kill(true) ends the whole process tree, and waiting for exit makes sure the server
            // is gone before the post.
            server.LicenseServer.Kill(true);
            server.LicenseServer.WaitForExit();
            try
            {
                var html = await Post("SERIAL-1", "Ann Pilot", "ann@example.com", "ann@example.com");
                Assert.Contains("Error occured while performing the activation, please contact support.", html);
            }
            finally
            {
                // Restarts the licence server even when an assertion fails, because later tests in
                // the collection share it.
                server.StartLicenseServer();
            }
        }

        [Fact]
        public void StartRegistersTheInstallationAndIsRefused()
        {
            // Waits up to 30 seconds for the program to log the refused registration, then
            // confirms the request hit the installation endpoint.
            server.WaitFor("RegisterInstallation False", TimeSpan.FromSeconds(30));
            Assert.Contains("/JalraLorAPI/api/gate/installation/", server.LicenseLogText);
        }

        // In-process: GetLicense runs only at the program's start, and no second copy can start beside the shared one.
        [Theory]
        [InlineData("", "EMPTY LICENSE DATA")]
        [InlineData("another installation", "LICENSE DATA IS WORNG OR CORRUPTED")]
        public void ALicenceNotSignedForThisInstallationLeavesDemo(string text, string reason)
        {
            var folder = Path.Combine(Path.GetTempPath(), "calrotra-licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Works on a copy of the master database in a temporary folder, so the shared
                // database stays untouched.
                File.Copy(Path.Combine(ServerFixture.ProjectFolder, "Data", "jalralor_master.db"), Path.Combine(folder, "jalralor.db"));
                aviatorContext.database_path = Path.Combine(folder, "jalralor.db");
                // A fresh random id ensures that no existing licence was signed for this
                // installation.
                SkScConfig.setSetting("SKSC", "INSTALLATIONID", Guid.NewGuid().ToString("N").ToUpper());
                // Text encrypted with the key of another installation, or nothing.
                File.WriteAllText(Path.Combine(folder, "license.txt"), text == "" ? "" : SkScConfig.Encrypt(text, Guid.NewGuid().ToString("N")));
                // Empty text must give EMPTY LICENSE DATA, and text encrypted under another key
                // must give the corrupted-data reason; both leave the demo licence.
                SkScConfig.GetLicense();
                Assert.False(SkScConfig.versionPro);
                Assert.Equal("DEMO VERSION", SkScConfig.licenseType);
                Assert.Equal(reason, SkScConfig.licenseReason);
            }
            finally
            {
                // Removes the copied database and licence file even if an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
