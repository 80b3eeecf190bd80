/*
 * Drives the running server over HTTP to check the document viewer and its file manager, backups
 * from the Config page and from the update flag, the licence backup, the elevation download,
 * stored settings, profile data, the engine editor and the Test page. Each test creates its files
 * or folders under the server's data folder or root and acts through the server's endpoints. It
 * then checks the files on disk or the HTML and JSON that come back. A finally block removes what
 * the test made, because the server and its data are shared by the whole collection. OpenFolder
 * has to run before the calls that read the document folder, SelectDocument and the route load.
 */
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // Issue 5: documents, configuration, settings, the engine editor and the Test page.
    [Collection("server")]
    public class DocumentsAndConfigTests
    {
        /// <summary>
        /// The fixture shared by the "server" collection; its Http client, data folder, root, log
        /// waits and SQL access are what the tests use.
        /// </summary>
        private readonly ServerFixture server;

        public DocumentsAndConfigTests(ServerFixture server)
        {
            this.server = server;
        }

        // Opens a folder of Data in the document file manager, which makes it the document folder.
        internal static Task<string> OpenFolder(ServerFixture server, string path)
        {
            // The arguments value %7B%7D is an encoded empty JSON object, and path is appended
            // unescaped, so callers pass a path that needs no escaping.
            return server.Http.GetStringAsync("/Data/DocumentContent?command=GetDirContents&arguments=%7B%7D&path=" + path);
        }

        private static FormUrlEncodedContent Form(string name, string value)
        {
            // A one-field urlencoded body; the tests use it for the dato field of SaveProfileData
            // and SaveEngineConfig.
            return new FormUrlEncodedContent(new Dictionary<string, string> { [name] = value });
        }

        [Fact]
        public async Task DocumentViewerListsTheAllowedFilesOfItsFolder()
        {
            // The partial is requested before the folder exists, so these checks cover only the
            // widget and its DocumentContent URL carrying the path through.
            var html = await server.Http.GetStringAsync("/PFD/GetDocumentPartial?path=t459docs");
            Assert.Contains("DocumentManager.dxFileManager", ServerFixture.Widgets(html));
            Assert.Contains("DocumentContent", html);
            Assert.Contains("path=t459docs", html);
            var folder = Path.Combine(server.DataFolder, "t459docs");
            Directory.CreateDirectory(folder);
            try
            {
                // Five files, of which only .pdf, .flt and .pln are expected in the listing; .txt
                // and .doc must be left out.
                foreach (var name in new[] { "a.pdf", "b.flt", "c.pln", "d.txt", "e.doc" })
                {
                    File.WriteAllText(Path.Combine(folder, name), "x");
                }
                // Lists through the same remote-provider command the widget sends; the path
                // parameter roots the listing at t459docs and an empty PathInfo lists that root.
                var list = await MusicTests.FileCommand(server, "/Data/DocumentContent?docType=1&path=t459docs", "GetDirContents", new { pathInfo = MusicTests.PathInfo() });
                // Sorted by name so the check does not depend on the server's listing order.
                Assert.Equal(new[] { "a.pdf", "b.flt", "c.pln" }, list["result"].Select(i => (string)i["name"]).OrderBy(n => n));
            }
            finally
            {
                // Recursive delete in finally, so a failed assertion does not leave the folder for
                // later tests.
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData("..")]
        [InlineData("/tmp")]
        public async Task DocumentContentRefusesAPathOutsideData(string path)
        {
            // Escaping keeps the slash of /tmp inside the path value; both a parent reference and
            // an absolute path must get 400 instead of a listing.
            var response = await server.Http.GetAsync("/Data/DocumentContent?command=GetDirContents&arguments=%7B%7D&path=" + Uri.EscapeDataString(path));
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        [Fact]
        public async Task SelectDocumentCopiesTheFileIntoDocsForThePdfViewerAndRefusesANameOutside()
        {
            var folder = Path.Combine(server.DataFolder, "t459sel");
            // The file sits in sub so that the selected name has a folder part.
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(folder, "sub", "a.pdf"), "t459 pdf");
                // The document partial embeds the pdf.js viewer URL ending in /docs/; the capture
                // group keeps it so the selected name can be appended later.
                var viewer = Regex.Match(await server.Http.GetStringAsync("/PFD/GetDocumentPartial?path=t459sel"), "\"(/pdf.js/[^\"]+/docs/)\"").Groups[1].Value;
                // The folder must be opened first, since SelectDocument resolves the filename
                // against the folder last opened.
                await OpenFolder(server, "t459sel");
                // The filename is sub|a.pdf with the | encoded as %7C, one entry per path part
                // inside the document folder.
                var name = await server.Http.GetStringAsync("/Data/SelectDocument?filename=sub%7Ca.pdf");
                // The answer is the name of the copy under /docs; only its .pdf ending is fixed.
                Assert.EndsWith(".pdf", name);
                // Reading the copy back through /docs shows it holds the original file's text.
                Assert.Equal("t459 pdf", await server.Http.GetStringAsync("/docs/" + name));
                // The viewer that the document viewer's frame opens, and the files of ../build/ that it loads.
                Assert.Contains("<script src=\"pdf.viewer.js\">", await server.Http.GetStringAsync(viewer + name));
                var builds = Regex.Matches(await server.Http.GetStringAsync("/pdf.js/web/pdf.viewer.js"), @"\.\./build/[\w.]+\.js").Select(m => m.Value).ToList();
                // Without this, a pattern matching nothing would let the loop pass with no checks.
                Assert.NotEmpty(builds);
                foreach (var build in builds)
                {
                    Assert.Equal(HttpStatusCode.OK, (await server.Http.GetAsync("/pdf.js/web/" + build)).StatusCode);
                }
                // A name that climbs two folders up toward appsettings.json gets an empty answer
                // instead of a copy.
                Assert.Equal("", await server.Http.GetStringAsync("/Data/SelectDocument?filename=..%7C..%7Cappsettings.json"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ANewAirportFolderGetsAFolderForEachAirportOfTheLoadedRoute()
        {
            var folder = Path.Combine(server.DataFolder, "t459route");
            Directory.CreateDirectory(folder);
            await server.Http.GetStringAsync("/");
            // using var keeps the client open through the finally block, which still sends on it.
            using var client = await SkyClient.Connect(server);
            try
            {
                // The route file's airports are expected to be KPDX and KSEA by the final
                // assertion.
                File.WriteAllText(Path.Combine(folder, "route.pln"), AirportsAndRoutesTests.Route);
                await OpenFolder(server, "t459route");
                // The pln event names only the file, which is found in the document folder opened
                // just before.
                await client.Send(new { type = "flightload", eventName = "pln", value = "route.pln" });
                // The log line carries the full path, which shows the name was resolved inside
                // t459route.
                server.WaitFor("PLN file detected " + Path.Combine(folder, "route.pln"), TimeSpan.FromSeconds(30));
                // Polls up to 50 times at 100 ms, about 5 seconds, until the waypoints include
                // KPDX, so the listing below sees the loaded route.
                for (int i = 0; i < 50 && !(await server.Http.GetStringAsync("/Data/GetRouteWaypoints")).Contains("KPDX"); i++)
                {
                    Thread.Sleep(100);
                }
                // t459route/new was never created by the test; listing it must give one folder per
                // airport of the route.
                var list = await MusicTests.FileCommand(server, "/Data/DocumentContent?docType=1&path=t459route/new", "GetDirContents", new { pathInfo = MusicTests.PathInfo() });
                Assert.Equal(new[] { "KPDX", "KSEA" }, list["result"].Select(i => (string)i["name"]).OrderBy(n => n));
            }
            finally
            {
                // Waits for an active flight plan before clearing it with an empty pln value, so
                // the reset follows the load.
                client.WaitFor("gps/active_fpl", v => v == "1");
                await client.Send(new { type = "flightload", eventName = "pln", value = "" });
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ConfigPageListsTheBackupThatPerformBackupMakes()
        {
            Assert.Contains("BackupManager.dxFileManager", ServerFixture.Widgets(await server.Http.GetStringAsync("/Config/Index")));
            // Backups are data_* folders in the server root; the set taken before lets Single pick
            // out the new one, failing if none or several appeared.
            var before = Directory.GetDirectories(server.Root, "data_*");
            await server.Http.PostAsync("/Config/PerformBackup", null);
            var backup = Directory.GetDirectories(server.Root, "data_*").Except(before).Single();
            try
            {
                Assert.True(File.Exists(Path.Combine(backup, "jalralor.db")));
                // The backup manager's provider lists the root, which must include the new
                // folder's name.
                var list = await MusicTests.FileCommand(server, "/api/file-manager-file-system", "GetDirContents", new { pathInfo = MusicTests.PathInfo() });
                Assert.Contains(Path.GetFileName(backup), list["result"].Select(i => (string)i["name"]));
            }
            finally
            {
                Directory.Delete(backup, true);
            }
        }

        // The home page backs the data up when the update flag is there. A file that cannot be copied (a link to
        // nothing) fails the backup: the flag stays, and the next visit, with the file gone, backs up and moves it.
        [Fact]
        public async Task AFailedUpdateBackupRunsAgainOnTheNextVisit()
        {
            // update.inf in the data folder is the flag that makes the home page back up.
            var flag = Path.Combine(server.DataFolder, "update.inf");
            var link = Path.Combine(server.DataFolder, "t459.lnk");
            var before = Directory.GetDirectories(server.Root, "data_*");
            File.WriteAllText(flag, "t459 update");
            // A symbolic link to a path that does not exist cannot be copied, so the first backup
            // fails.
            File.CreateSymbolicLink(link, Path.Combine(server.Root, "t459missing"));
            try
            {
                await server.Http.GetStringAsync("/");
                Assert.True(File.Exists(flag));
                // Removing the link lets the second visit's backup succeed.
                File.Delete(link);
                await server.Http.GetStringAsync("/");
                Assert.False(File.Exists(flag));
                Assert.True(File.Exists(Path.Combine(server.DataFolder, "updated.bak")));
            }
            finally
            {
                // File.Delete does nothing for an absent file, so this cleanup works whichever
                // step failed.
                File.Delete(link);
                File.Delete(flag);
                File.Delete(Path.Combine(server.DataFolder, "updated.inf"));
                File.Delete(Path.Combine(server.DataFolder, "updated.bak"));
                // Removes every backup folder made during the test, from both visits.
                foreach (var backup in Directory.GetDirectories(server.Root, "data_*").Except(before))
                {
                    Directory.Delete(backup, true);
                }
            }
        }

        [Fact]
        public async Task LicenceBackupIsForcedOverAnOlderBackup()
        {
            var licence = Path.Combine(server.DataFolder, "license.txt");
            var backup = Path.Combine(server.Root, "license.bck");
            try
            {
                // An older license.bck must be overwritten, not kept.
                File.WriteAllText(backup, "old");
                File.WriteAllText(licence, "t459 licence");
                await server.Http.PostAsync("/Config/PerformLicenseBackup", null);
                Assert.Equal("t459 licence", File.ReadAllText(backup));
            }
            finally
            {
                File.Delete(licence);
                File.Delete(backup);
            }
        }

        [Fact]
        public async Task GlobeDownloadFromTheSetAddressIsExtractedAndInitialised()
        {
            var settings = Path.Combine(server.Root, "appsettings.json");
            // Kept so that finally can restore the settings file exactly.
            var original = File.ReadAllText(settings);
            var zip = Path.Combine(server.Root, "t459globe.zip");
            var extracted = Path.Combine(server.DataFolder, "elevation", "all10", "t459.txt");
            try
            {
                // The zip's entry all10/t459.txt is expected to land under elevation/all10 once
                // extracted.
                using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry("all10/t459.txt").Open()))
                {
                    writer.Write("t459");
                }
                var json = JObject.Parse(original);
                // A file URI makes the download read the local zip as its address.
                json["server"]["globe"] = new Uri(zip).AbsoluteUri;
                File.WriteAllText(settings, json.ToString());
                // Gives the server time to notice the rewritten appsettings.json before the
                // download is requested.
                Thread.Sleep(1500);
                await server.Http.PostAsync("/Config/DownloadGLOBEdata", null);
                Assert.Equal("t459", File.ReadAllText(extracted));
                // The downloaded all10.zip must be gone after extraction.
                Assert.False(File.Exists(Path.Combine(server.DataFolder, "elevation", "all10.zip")));
                server.WaitFor("Initializing elevation database...", TimeSpan.FromSeconds(30));
            }
            finally
            {
                File.WriteAllText(settings, original);
                File.Delete(zip);
                File.Delete(extracted);
            }
        }

        [Fact]
        public async Task SettingsAreStoredOnceAndReadBack()
        {
            // TEXT is set twice, once by GET and once by POST; only one row, with the later value
            // two, may remain.
            await server.Http.GetStringAsync("/Data/SetSetting?id=one&group=T459&setting=TEXT");
            await server.Http.PostAsync("/Data/SetSetting", new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = "two", ["group"] = "T459", ["setting"] = "TEXT" }));
            // SetSettingInt takes the number in id.
            await server.Http.GetStringAsync("/Data/SetSettingInt?id=42&group=T459&setting=NUMBER");
            // $p0 is bound to T459; each row holds name and value, ordered by name.
            var rows = server.Sql("SELECT setting_name, setting_value FROM datasettings WHERE setting_group = $p0 ORDER BY setting_name", "T459");
            // Exactly two rows, NUMBER=42 then TEXT=two, show the second set replaced the first
            // instead of adding a row.
            Assert.Equal(new[] { "NUMBER=42", "TEXT=two" }, rows.Select(r => r[0] + "=" + r[1]));
            server.Sql("DELETE FROM datasettings WHERE setting_group = $p0", "T459");
        }

        [Fact]
        public async Task ProfileDataIsRefusedWithoutAProfileAndWrittenToTheActiveOne()
        {
            var file = Path.Combine(server.DataFolder, "profiles", "mfd.profile");
            var original = File.ReadAllText(file);
            try
            {
                // A PFD mode with no profile leaves no active profile for SaveProfileData.
                await server.Http.GetStringAsync("/PFD/Index/T459NOMODE");
                Assert.Equal("false", await (await server.Http.PostAsync("/Data/SaveProfileData", Form("dato", "{\"t459\":1}"))).Content.ReadAsStringAsync());
                Assert.Equal(original, File.ReadAllText(file));
                // Opening the MFD page makes mfd.profile the active profile, so this save writes
                // there.
                await server.Http.GetStringAsync("/PFD/Index/MFD");
                Assert.Equal("true", await (await server.Http.PostAsync("/Data/SaveProfileData", Form("dato", "{\"t459\":2}"))).Content.ReadAsStringAsync());
                Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(file))["t459"]);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        [Fact]
        public async Task EngineEditorSavesIntoTheAircraftFolderKeepingABackup()
        {
            // The editor shows the loaded aircraft's title, whose folder under Airplane receives
            // the saved files.
            Assert.Contains("Aircraft: <b>Cessna Skyhawk Stand-in</b>", await server.Http.GetStringAsync("/EngineEditor/Index"));
            var folder = Path.Combine(server.DataFolder, "Airplane", "Cessna Skyhawk Stand-in");
            try
            {
                Assert.True((await server.Http.PostAsync("/EngineEditor/SaveEngineConfig", Form("dato", "{\"t459\":1}"))).IsSuccessStatusCode);
                // The second save must keep the first one's content in engine.bak.
                Assert.True((await server.Http.PostAsync("/EngineEditor/SaveEngineConfig", Form("dato", "{\"t459\":2}"))).IsSuccessStatusCode);
                var saved = File.ReadAllText(Path.Combine(folder, "engine.data"));
                // The saved file opens with a header line naming the aircraft, followed by the
                // JSON.
                Assert.StartsWith("-- JalraLor engine data for Cessna Skyhawk Stand-in", saved);
                Assert.Contains("\"t459\": 2", saved);
                Assert.Contains("\"t459\": 1", File.ReadAllText(Path.Combine(folder, "engine.bak")));
            }
            finally
            {
                File.Delete(Path.Combine(folder, "engine.data"));
                File.Delete(Path.Combine(folder, "engine.bak"));
            }
        }

        [Fact]
        public async Task TestPageRenders()
        {
            Assert.Contains("is running.", await server.Http.GetStringAsync("/Test/Index"));
        }
    }
}
