/*
 * Exercises the music player through the running server. It covers music events sent over a
 * SkyClient connection and the status values they produce, the refusal of files outside the music
 * folder, and the genre-grouped station list with its reading of music.data. It also runs the
 * rendered player pages, the player's ready script under node, and the music file manager.
 * FileCommand and PathInfo build the requests of the file manager widget's remote provider and are
 * also called from other test classes; Upload and Ok wrap them for /Music/MusicContent. Tests that
 * change files restore or delete them in finally blocks, since the server and its data folder are
 * shared.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // Issue 4: the music player, its stations and its file manager.
    [Collection("server")]
    public class MusicTests
    {
        private readonly ServerFixture server;

        public MusicTests(ServerFixture server)
        {
            this.server = server;
        }

        // One command of the file manager widget's remote provider: GET to list, a POSTed form otherwise.
        internal static async Task<JObject> FileCommand(ServerFixture server, string url, string command, object arguments, HttpContent chunk = null)
        {
            // The arguments travel as one JSON string, for listing and for every other command.
            var args = JsonConvert.SerializeObject(arguments);
            if (command == "GetDirContents")
            {
                // Appends with & when the URL already has a query, e.g.
                // /Data/DocumentContent?docType=1&path=x gets
                // &command=GetDirContents&arguments=... added.
                return JObject.Parse(await server.Http.GetStringAsync(url + (url.Contains('?') ? "&" : "?") + "command=" + command + "&arguments=" + Uri.EscapeDataString(args)));
            }
            var form = new MultipartFormDataContent { { new StringContent(command), "command" }, { new StringContent(args), "arguments" } };
            if (chunk != null)
            {
                // Upload data goes as a file part named chunk with the file name blob.
                form.Add(chunk, "chunk", "blob");
            }
            // Parsed whatever the status code, so refusals are read from their JSON success or
            // errorCode fields rather than throwing.
            return JObject.Parse(await (await server.Http.PostAsync(url, form)).Content.ReadAsStringAsync());
        }

        // The client's pathInfo of an item: [{key, name}] from the root.
        internal static object[] PathInfo(params string[] names)
        {
            // Each key joins the names up to and including its own: PathInfo("t459", "sub") gives
            // key t459 then key t459/sub; with no names it is empty, the root.
            return names.Select((n, i) => (object)new { key = string.Join("/", names.Take(i + 1)), name = n }).ToArray();
        }

        private Task<JObject> Upload(string fileName, string folder)
        {
            // A one-chunk upload: Index 0 of TotalCount 1, FileSize 3 matching the three bytes
            // sent, and a fresh UploadId each call.
            var meta = JsonConvert.SerializeObject(new { UploadId = Guid.NewGuid(), FileName = fileName, Index = 0, TotalCount = 1, FileSize = 3 });
            return FileCommand(server, Url, "UploadChunk", new { destinationPathInfo = PathInfo(folder), chunkMetadata = meta }, new ByteArrayContent(new byte[] { 1, 2, 3 }));
        }

        private const string Url = "/Music/MusicContent";

        private async Task Ok(string command, object arguments)
        {
            // Commands other than listing answer with a success flag, which must be true.
            Assert.True((bool)(await FileCommand(server, Url, command, arguments))["success"]);
        }

        [Fact]
        public async Task MusicCommandsDriveThePlayerAndItsStatus()
        {
            await server.Http.GetStringAsync("/");
            using var client = await SkyClient.Connect(server);
            // Stopping first makes the sequence start from status 1 whatever earlier tests left.
            await client.Send(new { type = "music", eventName = "stop", value = "" });
            client.WaitFor("sim/music_status", v => v == "1");
            // Each command is paired with the sim/music_status it must produce; the two toggles go
            // from 3 to 2 and back to 3, and stop ends at 1.
            foreach (var (command, status) in new[] { ("play_url", "3"), ("pause", "2"), ("play", "3"), ("toggle", "2"), ("toggle", "3"), ("stop", "1") })
            {
                await client.Send(new { type = "music", eventName = command, value = "http://radio.example/jazz.mp3" });
                client.WaitFor("sim/music_status", v => v == status);
            }
            // The volume is sent as text and must come back as sim/music_volume 35.
            await client.Send(new { type = "music", eventName = "volume", value = "35" });
            client.WaitFor("sim/music_volume", v => v == "35");
        }

        [Fact]
        public async Task PlayFileOutsideTheMusicFolderIsRefused()
        {
            var song = Path.Combine(server.DataFolder, "music", "t459.mp3");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllBytes(song, new byte[] { 1 });
            try
            {
                await server.Http.GetStringAsync("/");
                using var client = await SkyClient.Connect(server);
                await client.Send(new { type = "music", eventName = "stop", value = "" });
                client.WaitFor("sim/music_status", v => v == "1");
                // A relative path that leaves the music folder must be refused and logged.
                await client.Send(new { type = "music", eventName = "play_file", value = "../appsettings.json" });
                server.WaitFor("play_file rejected, path outside music folder: ../appsettings.json", TimeSpan.FromSeconds(30));
                // Read right after the log line: the status is still 1, so nothing started
                // playing.
                Assert.Equal("1", client.Values["sim/music_status"]);
                // A name inside the music folder is played, taking the status to 3.
                await client.Send(new { type = "music", eventName = "play_file", value = "t459.mp3" });
                client.WaitFor("sim/music_status", v => v == "3");
                // Leaves the player stopped for later tests.
                await client.Send(new { type = "music", eventName = "stop", value = "" });
            }
            finally
            {
                File.Delete(song);
            }
        }

        [Fact]
        public async Task StationsComeGroupedByGenre()
        {
            // The grouping the grid sends: by Category, ascending, collapsed.
            var group = Uri.EscapeDataString("[{\"selector\":\"Category\",\"desc\":false,\"isExpanded\":false}]");
            var groups = JObject.Parse(await server.Http.GetStringAsync("/Data/Music?group=" + group))["data"];
            // Groups come in key order; the second, Jazz, lists its stations in order, each with
            // its url.
            Assert.Equal(new[] { "Classical", "Jazz" }, groups.Select(g => (string)g["key"]));
            Assert.Equal(new[] { "Jazz Radio", "Smooth Jazz" }, groups[1]["items"].Select(s => (string)s["Name"]));
            Assert.Equal("http://radio.example/jazz.mp3", (string)groups[1]["items"][0]["url"]);
        }

        [Fact]
        public async Task AMalformedStationLineIsLoggedAndSkipped()
        {
            var file = Path.Combine(server.DataFolder, "music.data");
            var original = File.ReadAllText(file);
            try
            {
                // One genre line, two good stations and a line with no | in it.
                File.WriteAllText(file, "--Genre=Rock\nRock Radio|http://radio.example/rock.mp3\nt459 broken line\nPop|http://radio.example/pop.mp3\n");
                var stations = JObject.Parse(await server.Http.GetStringAsync("/Data/Music"))["data"];
                // The broken line takes no index, so Pop gets 1, and both stations keep the Rock
                // category from the --Genre= line.
                Assert.Equal(new[] { "Rock Radio:0:Rock", "Pop:1:Rock" }, stations.Select(s => s["Name"] + ":" + s["index"] + ":" + s["Category"]));
                server.WaitFor("Music station data error: t459 broken line", TimeSpan.FromSeconds(30));
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        [Theory]
        [InlineData("/Music/Index")]
        [InlineData("/PFD/GetMusicPartial")]
        public async Task MusicPlayerRenders(string url)
        {
            var html = await server.Http.GetStringAsync(url);
            // The full page and the PFD partial must both carry the tabbed player with its station
            // and file sources.
            Assert.Contains("$(\"#musicPlayerTabs\").dxTabPanel", html);
            Assert.Contains("/Data/Music", html);
            Assert.Contains("MusicContent", html);
        }

        // The player's ready script in node, with no saved station: after its 500 ms the loading flag is cleared, so
        // the station that is then picked plays.
        [Fact]
        public async Task WithNoSavedStationAPickedStationPlaysOnceThePageHasLoaded()
        {
            var html = await server.Http.GetStringAsync("/Music/Index");
            // Captures the ready handler that logs "volume ready", up to the end of its script
            // tag.
            var ready = Regex.Match(html, @"<script>\s*(\$\(document\)\.ready\(function \(\) \{\s*console\.log\(""volume ready"".*?)</script>", RegexOptions.Singleline).Groups[1].Value;
            // Stubs: music_loading starts true, getPFDSetting returns its default so no station is
            // saved, $ gives widgets with no items whose calls do nothing, and console.log is
            // silenced.
            var script = "var music_loading = true; var document = {}; function getPFDSetting(group, name, value) { return value; }"
                + "var $ = s => ({ ready: f => f(), val: () => {}, dxSelectBox: () => ({ _items: () => [], option: () => {} }) }); console.log = () => {};"
                + ready + "; setTimeout(() => process.stdout.write(String(music_loading)), 600);";
            Assert.Equal("false", ServerFixture.Node(script));
        }

        [Fact]
        public async Task FileManagerUploadsCopiesRenamesMovesListsAndDeletes()
        {
            var folder = Path.Combine(server.DataFolder, "music", "t459");
            try
            {
                // Creates t459 at the music root, then sub inside it.
                await Ok("CreateDir", new { pathInfo = PathInfo(), name = "t459" });
                await Ok("CreateDir", new { pathInfo = PathInfo("t459"), name = "sub" });
                Assert.True((bool)(await Upload("a.mp3", "t459"))["success"]);
                // The copy leaves a.mp3 in place; it is then renamed to b.wav and moved, so sub
                // ends with both names.
                await Ok("Copy", new { sourcePathInfo = PathInfo("t459", "a.mp3"), sourceIsDirectory = false, destinationPathInfo = PathInfo("t459", "sub") });
                await Ok("Rename", new { pathInfo = PathInfo("t459", "a.mp3"), isDirectory = false, name = "b.wav" });
                await Ok("Move", new { sourcePathInfo = PathInfo("t459", "b.wav"), sourceIsDirectory = false, destinationPathInfo = PathInfo("t459", "sub") });
                var list = await FileCommand(server, Url, "GetDirContents", new { pathInfo = PathInfo("t459", "sub") });
                Assert.Equal(new[] { "a.mp3", "b.wav" }, list["result"].Select(i => (string)i["name"]).OrderBy(n => n));
                // On disk only sub remains at the top of t459.
                Assert.Equal(new[] { "sub" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
                // Removing a directory takes its contents with it.
                await Ok("Remove", new { pathInfo = PathInfo("t459"), isDirectory = true });
                Assert.False(Directory.Exists(folder));
            }
            finally
            {
                // Cleans up only when a step failed before Remove.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task FileManagerRefusesOtherExtensions()
        {
            var folder = Path.Combine(server.DataFolder, "music", "t459x");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllBytes(Path.Combine(folder, "a.mp3"), new byte[] { 1 });
                File.WriteAllBytes(Path.Combine(folder, "notes.txt"), new byte[] { 1 });
                // notes.txt is on disk but must be left out of the listing.
                var list = await FileCommand(server, Url, "GetDirContents", new { pathInfo = PathInfo("t459x") });
                Assert.Equal(new[] { "a.mp3" }, list["result"].Select(i => (string)i["name"]));
                // A .exe upload and a rename to .txt both answer errorCode 5.
                Assert.Equal(5, (int)(await Upload("c.exe", "t459x"))["errorCode"]);
                Assert.Equal(5, (int)(await FileCommand(server, Url, "Rename", new { pathInfo = PathInfo("t459x", "a.mp3"), isDirectory = false, name = "a.txt" }))["errorCode"]);
                // The disk is unchanged: no c.exe was written and a.mp3 was not renamed.
                Assert.Equal(new[] { "a.mp3", "notes.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
