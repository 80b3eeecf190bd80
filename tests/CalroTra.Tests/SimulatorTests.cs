/*
 * Tests the program's simulator link from outside, through the running server that the "server"
 * collection shares. Each test opens a WebSocket with SkyClient, waits for values that the program
 * pushes, and sends function or flightload commands. It then checks the values that come back, the
 * HTTP endpoints and the program's log. All tests share one program, one database and one
 * simulator connection. So the beacon, reference speed, demo and nav source tests each put back
 * what they changed. Timing rests on polling: SkyClient.WaitFor watches pushed values and
 * ServerFixture.WaitFor watches log lines, and each fails the test when its timeout runs out.
 */
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // Issue 11: the simulator jobs of SkyConnect, from the program's start, against the simulator stand-in.
    [Collection("server")]
    public class SimulatorTests
    {
        /// <summary>
        /// xUnit injects the collection's single fixture, so every test here talks to the same
        /// program process.
        /// </summary>
        private readonly ServerFixture server;

        public SimulatorTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task ConnectsRegistersEveryFunctionAndStaysConnected()
        {
            // This test may run before the program has reached the simulator, so it waits up to 20
            // seconds. WaitFor returns the whole log, which Contains then checks again.
            Assert.Contains("Connected to the SIM", server.WaitFor("Connected to the SIM", TimeSpan.FromSeconds(20)));
            using var client = await SkyClient.Connect(server);
            // A latitude of 47.44... shows that position data is flowing, not only that the socket
            // is open.
            client.WaitFor("position/latitude", v => v.StartsWith("47.44"));
            var expected = new[] { "aircraft", "controls", "position", "indicators", "autopilot", "radio", "lights", "switches", "fuel", "engine", "gps", "systems", "wind", "vspeeds" };
            var until = DateTime.Now.AddSeconds(10);
            HashSet<string> categories;
            // Each pass rebuilds the set of Category fields from every message received so far.
            // The loop ends once all 14 expected categories have appeared, or after 10 seconds.
            while (!(categories = client.Received.Select(m => (string)JObject.Parse(m)["Category"]).ToHashSet()).IsSupersetOf(expected) && DateTime.Now < until)
            {
                Thread.Sleep(100);
            }
            // A superset check, not equality, so the program may send categories beyond these 14.
            Assert.Superset(expected.ToHashSet(), categories);
            await client.AssertConnected();
        }

        [Fact]
        public async Task FunctionCallReachesTheSimulatorByEventOrByValue()
        {
            using var client = await SkyClient.Connect(server);
            // The beacon must start at 0, and the two toggles bring it back to 0 for later tests.
            client.WaitFor("lights/beacon", v => v == "0");
            // toggle through the toggle event, set through the set event, sync from another function, on and off events
            await client.Function("lights/beacon", "toggle");
            client.WaitFor("lights/beacon", v => v == "1");
            await client.Function("lights/beacon", "toggle");
            client.WaitFor("lights/beacon", v => v == "0");
            await client.Function("autopilot/altitude_selected", "set", "5500");
            client.WaitFor("autopilot/altitude_selected", v => v == "5500");
            await client.Function("autopilot/heading_selected", "sync");
            // The check reads Values at each poll, so it compares against the latest magnetic
            // heading, not one taken before the sync.
            client.WaitFor("autopilot/heading_selected", v => v == client.Values["indicators/heading_mag"]);
            // Puts the heading bug back on 163, the value from which AssertConnected steps up to
            // 164 and back.
            await client.Function("autopilot/heading_selected", "set", "163");
            await client.Function("autopilot/ap", "on");
            client.WaitFor("autopilot/ap", v => v == "1");
            await client.Function("autopilot/ap", "off");
            client.WaitFor("autopilot/ap", v => v == "0");
        }

        [Fact]
        public async Task AFlightPlanIsParsedAndEnrichedFromTheDatabase()
        {
            // The rows go into the program's live jalralor.db, not the master copy. KTST at 47.5,
            // -122.25 matches the plan's N47° 30' W122° 15' (30' = 0.5°, 15' = 0.25°).
            server.Sql("INSERT INTO airports (icao, name, latitude, longitude) VALUES ($p0, $p1, $p2, $p3)", "KTST", "Test Field", 47.5, -122.25);
            // Row code 11 with -12.5, 45.25 matches the plan's intersection at S12° 30' E45° 15'.
            server.Sql("INSERT INTO earth_nav (rowCode, identifier, name, latitude, longitude) VALUES (11, $p0, $p1, $p2, $p3)", "TSTFX", "Test Fix", -12.5, 45.25);
            // The SEA VOR lies at its waypoint; the only TSTVR row lies far from its waypoint, so that one gets no name.
            server.Sql("INSERT INTO earth_nav (rowCode, identifier, name, latitude, longitude) VALUES (3, 'SEA', 'SEATTLE VORTAC', 47.4353, -122.3094), (3, 'TSTVR', 'Far VOR', 40, -100)");
            var folder = Path.Combine(server.DataFolder, "plans");
            // The test never creates the plans folder itself, so the file write below relies on
            // the folder existing after this listing request.
            await server.Http.GetStringAsync("/Data/DocumentContent?path=plans&command=GetDirContents&arguments=" + Uri.EscapeDataString("{\"pathInfo\":[]}"));
            // The SEA waypoint at 47° 26' 7" N, 122° 18' 34" W works out to 47.4353, -122.3094,
            // the VOR row's position. TSTVR sits at 47.5, -122.0, far from its only row at 40,
            // -100.
            File.WriteAllText(Path.Combine(folder, "test.pln"), "<?xml version=\"1.0\"?><SimBase.Document><FlightPlan.FlightPlan>" +
                "<ATCWaypoint id=\"KTST\"><ATCWaypointType>Airport</ATCWaypointType><WorldPosition>N47° 30' 0.00\",W122° 15' 0.00\",+000433.00</WorldPosition></ATCWaypoint>" +
                "<ATCWaypoint id=\"SEA\"><ATCWaypointType>VOR</ATCWaypointType><WorldPosition>N47° 26' 7.00\",W122° 18' 34.00\",+000000.00</WorldPosition></ATCWaypoint>" +
                "<ATCWaypoint id=\"TSTVR\"><ATCWaypointType>VOR</ATCWaypointType><WorldPosition>N47° 30' 0.00\",W122° 0' 0.00\",+000000.00</WorldPosition></ATCWaypoint>" +
                "<ATCWaypoint id=\"TSTFX\"><ATCWaypointType>Intersection</ATCWaypointType><WorldPosition>S12° 30' 0.00\",E45° 15' 0.00\",+000000.00</WorldPosition></ATCWaypoint>" +
                "</FlightPlan.FlightPlan></SimBase.Document>");

            using var client = await SkyClient.Connect(server);
            // A baseline for the change counter; any value passes, since only a later increase
            // matters.
            var changes = int.Parse(client.WaitFor("gps/fpl_has_changed", v => v != null));
            // The value is a file name taken relative to the document folder's plans path.
            await client.Send(new { type = "flightload", eventName = "pln", value = "test.pln" });
            client.WaitFor("gps/fpl_has_changed", v => int.Parse(v) > changes);

            var waypoints = JArray.Parse(await server.Http.GetStringAsync("/Data/GetRouteWaypoints"));
            Assert.Equal(4, waypoints.Count);
            Assert.Equal("Test Field", (string)waypoints[0]["via"]);
            Assert.Equal("KTST", (string)waypoints[0]["metadata"]["airport"]["Icao"]);
            // The 3 means three decimal places, enough to show the airport took the database
            // position.
            Assert.Equal(47.5, (double)waypoints[0]["latitude"], 3);
            Assert.Equal(-122.25, (double)waypoints[0]["longitude"], 3);
            Assert.Equal("SEATTLE VORTAC", (string)waypoints[1]["via"]);
            // No nearby TSTVR row exists, so this waypoint gets no name at all.
            Assert.Null((string)waypoints[2]["via"]);
            Assert.Equal("Test Fix", (string)waypoints[3]["via"]);
            Assert.Equal(-12.5, (double)waypoints[3]["latitude"], 3);

            // An empty name clears the plan, once the GPS has shown it active; a path outside the document folder is refused.
            client.WaitFor("gps/active_fpl", v => v == "1");
            await client.Send(new { type = "flightload", eventName = "pln", value = "" });
            // Clearing is a second change, so the counter must pass changes + 1.
            client.WaitFor("gps/fpl_has_changed", v => int.Parse(v) > changes + 1);
            Assert.Equal("[]", await server.Http.GetStringAsync("/Data/GetRouteWaypoints"));
            // The ".." segments climb above the document folder. The refusal shows only in the
            // log, since the socket gets no reply to wait on.
            await client.Send(new { type = "flightload", eventName = "pln", value = "../plans/../../outside.pln" });
            server.WaitFor("flightload rejected, path outside document folder", TimeSpan.FromSeconds(30));
        }

        [Fact]
        public async Task ReferenceSpeedsFollowTheFlightModel()
        {
            using var client = await SkyClient.Connect(server);
            // 163 is the flight model's own never-exceed speed before anything is posted.
            client.WaitFor("vspeeds/vne", v => v == "163");
            var post = new FormUrlEncodedContent(new Dictionary<string, string> { ["vne"] = "150", ["vno"] = "120", ["vfe"] = "80", ["vs"] = "45", ["vso"] = "38" });
            (await server.Http.PostAsync("/PFD/SetReferenceSpeeds", post)).EnsureSuccessStatusCode();
            client.WaitFor("vspeeds/vne", v => v == "150");
            // The post writes an override file under Data/Airplane/<aircraft
            // title>/flight_model.cfg in the test's own folder.
            var written = Path.Combine(server.DataFolder, "Airplane", "Cessna Skyhawk Stand-in", "flight_model.cfg");
            Assert.Contains("150", File.ReadAllText(written));
            Assert.Contains("value=\"150\"", await server.Http.GetStringAsync("/PFD/Setup_GetReferenceSpeedsPartial"));
            // Removing the file and posting the original five values sets the live speeds back for
            // other tests. The second delete then removes the file that this post writes again.
            File.Delete(written);
            post = new FormUrlEncodedContent(new Dictionary<string, string> { ["vne"] = "163", ["vno"] = "129", ["vfe"] = "85", ["vs"] = "48", ["vso"] = "40" });
            await server.Http.PostAsync("/PFD/SetReferenceSpeeds", post);
            File.Delete(written);
        }

        [Fact]
        public async Task TheDemoLimitSendsThePfdToDemoExpired()
        {
            // The demo was stamped a minute ago: the PFD stays closed for the rest of the demo timeout.
            await server.Http.GetAsync("/Data/SetSetting?group=DEMO&setting=LASTTIME&id=" + Uri.EscapeDataString(DateTime.Now.AddMinutes(-1).ToString()));
            try
            {
                var response = await server.Http.GetAsync("/PFD/Index/PFD");
                // HttpClient follows the redirect, so the final request URI shows where the PFD
                // request ended.
                Assert.EndsWith("/Home/DemoExpired", response.RequestMessage.RequestUri.AbsolutePath);
                Assert.Contains("Minutes remaining before the demo can run again: 14", await response.Content.ReadAsStringAsync());
            }
            finally
            {
                // The reset runs in finally, so even a failed assert does not keep the PFD locked
                // for the tests after it.
                await server.Http.GetAsync("/Data/SetSetting?group=DEMO&setting=LASTTIME&id=" + Uri.EscapeDataString(DateTime.MinValue.ToString()));
            }
            // With the stamp at DateTime.MinValue, the PFD is no longer redirected.
            Assert.EndsWith("/PFD/Index/PFD", (await server.Http.GetAsync("/PFD/Index/PFD")).RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public async Task ObsSyncSetsTheObsOfTheSelectedNavSource()
        {
            using var client = await SkyClient.Connect(server);
            // Nav source 1 means OBS commands go to obs1, as the next two steps show.
            client.WaitFor("autopilot/navsrc1", v => v == "1");
            await client.Function("indicators/obs", "set", "90");
            client.WaitFor("indicators/obs1", v => v == "90");
            // The sync sets the OBS to its radial (the stand-in's radial error is 0), through FunctionCall.
            await SyncAndWaitForSet(client, "indicators/obs1");

            await client.Function("autopilot/navsrc1", "set", "2");
            client.WaitFor("autopilot/navsrc1", v => v == "2");
            // A short pause after the new source is pushed, before the sync is sent.
            Thread.Sleep(200);
            await SyncAndWaitForSet(client, "indicators/obs2");
            // Restores nav source 1, the start state that the first wait of this test expects.
            await client.Function("autopilot/navsrc1", "set", "1");
            client.WaitFor("autopilot/navsrc1", v => v == "1");
        }

        // The sync's command is logged, then the set that it makes; the log keeps the order.
        private async Task SyncAndWaitForSet(SkyClient client, string obs)
        {
            // The fragment of the logged command JSON for a sync whose value names this OBS
            // function.
            var mark = "\"sync\",\"value\":\"" + obs + "\"";
            await client.Function("indicators/obs", "sync", obs);
            var log = server.WaitFor(mark, TimeSpan.FromSeconds(30));
            var until = DateTime.Now.AddSeconds(30);
            // Only log text after the first sync mark counts, so a set logged before the sync
            // cannot pass. The log is read again every 100 ms until 30 seconds pass.
            while (!log.Substring(log.IndexOf(mark)).Contains("FunctionCall " + obs + " set") && DateTime.Now < until)
            {
                Thread.Sleep(100);
                log = server.Log;
            }
            Assert.Contains("FunctionCall " + obs + " set", log.Substring(log.IndexOf(mark)));
        }
    }
}
