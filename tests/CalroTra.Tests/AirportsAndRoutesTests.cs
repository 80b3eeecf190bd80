/*
 * Exercises the airport list, the active map list and the flight-plan manager over HTTP. It works
 * against rows that each test inserts into the shared database and deletes again in a finally
 * block. Test rows carry "t459" in their name or filename, and each airport and flight-plan list
 * query filters on that marker, so other rows in the database cannot change the results. Filters
 * and sorts are sent as URL-escaped JSON arrays such as [field, operator, value]. One test runs
 * the site's script under node to see how a grid is filled from a list row.
 */
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // Issue 9: the airport list and details, the active maps and the route manager, on rows the tests insert.
    [Collection("server")]
    public class AirportsAndRoutesTests
    {
        private readonly ServerFixture server;

        public AirportsAndRoutesTests(ServerFixture server)
        {
            this.server = server;
        }

        // A route from KSEA over the SEA VOR to KPDX, as the simulator saves it.
        internal const string Route = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<SimBase.Document Type=\"AceXML\" version=\"1,0\"><FlightPlan.FlightPlan>"
            + "<Title>KSEA to KPDX</Title><DepartureID>KSEA</DepartureID><DestinationID>KPDX</DestinationID><Descr>t459 route</Descr>"
            + "<ATCWaypoint id=\"KSEA\"><ATCWaypointType>Airport</ATCWaypointType><WorldPosition>N47° 26' 56.00\",W122° 18' 32.00\"</WorldPosition></ATCWaypoint>"
            + "<ATCWaypoint id=\"SEA\"><ATCWaypointType>VOR</ATCWaypointType><WorldPosition>N47° 26' 07.00\",W122° 18' 35.00\"</WorldPosition></ATCWaypoint>"
            + "<ATCWaypoint id=\"KPDX\"><ATCWaypointType>Airport</ATCWaypointType><WorldPosition>N45° 35' 19.00\",W122° 35' 50.00\"</WorldPosition></ATCWaypoint>"
            + "</FlightPlan.FlightPlan></SimBase.Document>";

        // Three airports named t459: XQAA where the stand-in aircraft stands, XQBB one degree north, EGQC at London.
        private void InsertAirports()
        {
            server.Sql("INSERT INTO airports (icao, name, elevation, latitude, longitude) VALUES ('XQAA', 't459 Alpha', 100, 47.449, -122.309), "
                + "('XQBB', 't459 Bravo', 300, 48.449, -122.309), ('EGQC', 't459 Charlie', 200, 51.47, -0.45)");
        }

        private async Task<JObject> AirportList(string query)
        {
            // Returns the parsed JSON body; callers read its data array and, when requested,
            // totalCount.
            return JObject.Parse(await server.Http.GetStringAsync("/Data/GetAirportList?" + query));
        }

        [Theory]
        [InlineData("/Airports/Index")]
        [InlineData("/PFD/GetAirportPartial")]
        public async Task AirportPagesRenderGridFormAndTabs(string url)
        {
            var html = await server.Http.GetStringAsync(url);
            var expected = new[] { "airportsGrid.dxDataGrid", "routeFormAirport.dxForm", "airportTabs.dxTabPanel", "RadioGrid.dxDataGrid", "RunwayGrid.dxDataGrid", "VorGrid.dxDataGrid", "IlsGrid.dxDataGrid" };
            // Subset passes when the page holds at least these widgets, so other widgets may
            // appear as well.
            Assert.Subset(ServerFixture.Widgets(html), expected.ToHashSet());
            Assert.Contains("/Data/GetAirportList", html);
        }

        [Fact]
        public async Task AirportListSortsPagesCountsAndMeasuresDistance()
        {
            InsertAirports();
            try
            {
                var name = Uri.EscapeDataString("[\"Name\",\"startswith\",\"t459\"]");
                // Sorted by elevation descending, the three rows are XQBB 300, EGQC 200 and XQAA
                // 100; skip 1, take 1 leaves EGQC, while totalCount still counts all three
                // filtered rows.
                var page = await AirportList("filter=" + name + "&sort=" + Uri.EscapeDataString("[{\"selector\":\"Elevation\",\"desc\":true}]") + "&skip=1&take=1&requireTotalCount=true");
                Assert.Equal(3, (int)page["totalCount"]);
                Assert.Equal(new[] { "EGQC" }, page["data"].Select(a => (string)a["Icao"]));
                // Sorted by Icao, the order is EGQC, XQAA, XQBB, so index 1 is XQAA and index 2 is
                // XQBB.
                var all = (await AirportList("filter=" + name + "&sort=" + Uri.EscapeDataString("[{\"selector\":\"Icao\"}]")))["data"];
                // XQAA sits at the aircraft's position, so its distance is near zero.
                Assert.InRange((double)all[1]["DistanceToPlane"], 0, 0.1);
                // XQBB lies one degree of latitude north, and 68.5 to 69.5 is the span of one
                // degree of latitude in statute miles.
                Assert.InRange((double)all[2]["DistanceToPlane"], 68.5, 69.5);
            }
            finally
            {
                server.Sql("DELETE FROM airports WHERE name LIKE 't459 %'");
            }
        }

        /// <summary>
        /// Each case is combined with the name filter and sorted by Icao, and the expected value is
        /// the comma-joined result. For example, the "or" case keeps XQAA by its suffix and XQBB by
        /// its elevation of 300, and drops EGQC at 200.
        /// </summary>
        [Theory]
        [InlineData("[\"Icao\",\"contains\",\"QB\"]", "XQBB")]
        [InlineData("[\"Icao\",\"startswith\",\"EG\"]", "EGQC")]
        [InlineData("[[\"Icao\",\"endswith\",\"AA\"],\"or\",[\"Elevation\",\">=\",250]]", "XQAA,XQBB")]
        [InlineData("[\"!\",[\"Icao\",\"=\",\"XQAA\"]]", "EGQC,XQBB")]
        [InlineData("[[\"Elevation\",\">\",100],\"and\",[\"Elevation\",\"<=\",200]]", "EGQC")]
        [InlineData("[\"Icao\",\"XQAA\"]", "XQAA")]
        public async Task AirportListFilters(string filter, string icaos)
        {
            InsertAirports();
            try
            {
                // Builds [nameFilter, "and", filter]; a two-element item such as ["Icao","XQAA"]
                // acts as equality, as its expected single result shows.
                var query = "[[\"Name\",\"startswith\",\"t459\"],\"and\"," + filter + "]";
                var data = (await AirportList("filter=" + Uri.EscapeDataString(query) + "&sort=" + Uri.EscapeDataString("[{\"selector\":\"Icao\"}]")))["data"];
                Assert.Equal(icaos, string.Join(",", data.Select(a => (string)a["Icao"])));
            }
            finally
            {
                server.Sql("DELETE FROM airports WHERE name LIKE 't459 %'");
            }
        }

        [Fact]
        public async Task TheFrequenciesTabListsTheFrequenciesOfTheSelectedAirport()
        {
            // $p0 binds a JSON list of frequency pairs to XQFR, while XQNF gets NULL to cover an
            // airport without frequencies.
            server.Sql("INSERT INTO airports (icao, name, frequencies) VALUES ('XQFR', 't459 Radio', $p0), ('XQNF', 't459 Silent', NULL)", "[{\"Item1\":11990,\"Item2\":\"TWR\"}]");
            try
            {
                // Sorted by Icao, XQFR comes before XQNF, which fixes the order of the output
                // lines.
                var rows = (await AirportList("filter=" + Uri.EscapeDataString("[\"Name\",\"startswith\",\"t459\"]") + "&sort=" + Uri.EscapeDataString("[{\"selector\":\"Icao\"}]")))["data"];
                // site.js in node, each grid reduced to the data it is given, filled from each airport row as the list sends it.
                var script = "var grids = {}; var $ = s => typeof s == 'function' ? [] : [s];"
                    + "var DevExpress = { ui: new Proxy({}, { get: () => ({ getInstance: id => ({ option: (o, v) => grids[id] = v }) }) }) };"
                    + await server.Http.GetStringAsync("/js/site.js")
                    + string.Concat(rows.Select(r => ";try2PopulateGrids({ airport: " + r.ToString(Formatting.None) + " }); console.log(grids['#RadioGrid'].map(f => f.Item2 + ' ' + checkFrequencySize(f)).join());"));
                // The script replaces $ and the widget lookup, so each grid's data option is
                // stored in grids. For XQFR, checkFrequencySize shows 11990 as 119.90. XQNF logs
                // an empty line, and console.log adds the trailing newline.
                Assert.Equal("TWR 119.90\n\n", ServerFixture.Node(script));
            }
            finally
            {
                server.Sql("DELETE FROM airports WHERE name LIKE 't459 %'");
            }
        }

        [Fact]
        public async Task ActiveMapsAreTheEnabledMaps()
        {
            var maps = JObject.Parse(await server.Http.GetStringAsync("/Data/ActiveMaps"))["data"];
            // Expects exactly these two maps, in this order.
            Assert.Equal(new[] { "OpenStreetMap", "OpenTopoMap" }, maps.Select(m => (string)m["name"]));
        }

        [Theory]
        [InlineData("/Fpl/Index")]
        [InlineData("/PFD/GetFplPartial")]
        public async Task RouteManagerRenders(string url)
        {
            var html = await server.Http.GetStringAsync(url);
            Assert.Contains("$(\"#fplGrid\").dxDataGrid", html);
            // The grid's data source must route load, update and delete to the Fpl actions and key
            // its rows by Id, which the update and delete test relies on.
            Assert.Contains("\"loadUrl\": \"/Fpl/GetFPLList\", \"updateUrl\": \"/Fpl/UpdateFpl\", \"deleteUrl\": \"/Fpl/DeleteFpl\", \"key\": \"Id\"", html);
            Assert.Contains("/Fpl/Scan4Fpl", html);
        }

        [Fact]
        public async Task ScanAddsThePlnFilesOfTheDocumentFolderOnce()
        {
            // The folder is created under the data folder and opened as the document folder before
            // scanning.
            var folder = Path.Combine(server.DataFolder, "t459fpl");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(folder, "sub", "t459.PLN"), Route);
                // A .txt file with the same content next to the .PLN file in the subfolder shows
                // that only .PLN files are added and that the scan descends into subfolders.
                File.WriteAllText(Path.Combine(folder, "t459.txt"), Route);
                await DocumentsAndConfigTests.OpenFolder(server, "t459fpl");
                Assert.Equal("true", await server.Http.GetStringAsync("/Fpl/Scan4Fpl"));
                // A second scan must still leave one row for the file, so a rescan adds no
                // duplicates.
                Assert.Equal("true", await server.Http.GetStringAsync("/Fpl/Scan4Fpl"));
                var filter = Uri.EscapeDataString("[\"Filename\",\"contains\",\"t459\"]");
                var rows = JObject.Parse(await server.Http.GetStringAsync("/Fpl/GetFPLList?filter=" + filter))["data"];
                // The filename is stored relative to the opened folder with a forward slash;
                // departure, destination and description come from the plan's XML.
                Assert.Equal(new[] { "sub/t459.PLN KSEA KPDX t459 route" }, rows.Select(r => r["Filename"] + " " + r["Departure"] + " " + r["Destination"] + " " + r["Description"]));
            }
            finally
            {
                // Rows and the folder are removed even when an assertion fails; the scan's rows
                // are matched by filename.
                server.Sql("DELETE FROM fpl WHERE filename LIKE '%t459%'");
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task UpdateAndDeleteChangeOnlyTheirRow()
        {
            // RETURNING yields each new row's Id, the key that the update and delete requests use.
            var a = (long)server.Sql("INSERT INTO fpl (filename) VALUES ('t459a.pln') RETURNING Id")[0][0];
            var b = (long)server.Sql("INSERT INTO fpl (filename) VALUES ('t459b.pln') RETURNING Id")[0][0];
            try
            {
                // The update sends the row key and a JSON object of the changed fields as form
                // values.
                var update = await server.Http.PutAsync("/Fpl/UpdateFpl", new FormUrlEncodedContent(new Dictionary<string, string> { ["key"] = a.ToString(), ["values"] = "{\"Notes\":\"t459 note\"}" }));
                Assert.Equal(HttpStatusCode.OK, update.StatusCode);
                // Only row a gets the note; b's notes stay NULL, which is read back as DBNull.
                Assert.Equal(new object[] { "t459 note", DBNull.Value }, server.Sql("SELECT notes FROM fpl WHERE Id IN ($p0, $p1) ORDER BY Id", a, b).Select(r => r[0]));
                // The DELETE carries its key in a form body, so it is built as a message, because
                // DeleteAsync takes no content.
                var delete = new HttpRequestMessage(HttpMethod.Delete, "/Fpl/DeleteFpl") { Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["key"] = a.ToString() }) };
                Assert.True((await server.Http.SendAsync(delete)).IsSuccessStatusCode);
                var filter = Uri.EscapeDataString("[\"Filename\",\"startswith\",\"t459\"]");
                var rows = JObject.Parse(await server.Http.GetStringAsync("/Fpl/GetFPLList?filter=" + filter))["data"];
                // Only b remains among the t459 rows.
                Assert.Equal(new[] { b }, rows.Select(r => (long)r["Id"]));
            }
            finally
            {
                server.Sql("DELETE FROM fpl WHERE filename LIKE 't459%'");
            }
        }
    }
}
