/*
 * Each test opens a socket client on the one server that the fixture shares, sends function calls
 * or typed JSON messages, and uses WaitFor to block until a named function reaches an expected
 * value. Because the server is shared, values such as the heading bug and the knob function carry
 * over from one test to the next.
 */
namespace CalroTra.Tests
{
    // Issue 3: the WebSocket /ws, from the program's start, against the simulator and player stand-ins.
    [Collection("server")]
    public class WebSocketTests
    {
        /// <summary>
        /// xunit injects the fixture through the "server" collection, so every test here talks to
        /// the same running server.
        /// </summary>
        private readonly ServerFixture server;

        public WebSocketTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task EveryFunctionArrivesOnceThenOnlyChanges()
        {
            await server.Http.GetStringAsync("/");
            using var client = await SkyClient.Connect(server);
            client.WaitFor("aircraft/title", v => v == "Cessna Skyhawk Stand-in");
            // The pause lets the burst sent on connect settle, so first counts every initial
            // message; aircraft/title must be among them exactly once.
            Thread.Sleep(1500);
            var first = client.Received.Count;
            Assert.True(first > 100, "all functions are sent on connect: " + first);
            Assert.True(client.Received.Count(m => m.Contains("\"Function\":\"aircraft/title\"")) == 1);

            await client.Function("autopilot/altitude_selected", "set", "4500");
            client.WaitFor("autopilot/altitude_selected", v => v == "4500", 2);
            // After the altitude change, fewer than 20 new messages may arrive, which shows the
            // server resends only what changed.
            Assert.True(client.Received.Count - first < 20, "only changes follow");
        }
    
        [Fact]
        public async Task AnEventReachesTheSimulator()
        {
            using var client = await SkyClient.Connect(server);
            // The current heading is read first, so the test works whatever value earlier tests
            // left behind.
            var heading = int.Parse(client.WaitFor("autopilot/heading_selected", v => v != ""));
            await client.Send(new { type = "event", eventName = "HEADING_BUG_INC", value = "0" });
            // Example: a heading of 90 becomes "91" after the increment and returns to "90" after
            // the decrement, leaving the value as it was found.
            client.WaitFor("autopilot/heading_selected", v => v == (heading + 1).ToString());
            await client.Send(new { type = "event", eventName = "HEADING_BUG_DEC", value = "0" });
            client.WaitFor("autopilot/heading_selected", v => v == heading.ToString());
        }

        [Fact]
        public async Task TheKnobFunctionIsSetWithTheSessionOfTheSocket()
        {
            // With no session cookie the socket makes its own session.
            using var client = await SkyClient.Connect(server, withSession: false);
            client.WaitFor("knob/active_function", v => v != null);
            await client.Function("knob/active_function", "set", "autopilot/heading_selected");
            client.WaitFor("knob/active_function", v => v == "autopilot/heading_selected");
            // The session id must be exactly 32 lowercase hex characters.
            Assert.Matches("^[0-9a-f]{32}$", client.WaitFor("knob/session_id", v => v != ""));
            // Set with no value clears the knob function, and the wait below confirms the empty
            // string.
            await client.Function("knob/active_function", "set");
            client.WaitFor("knob/active_function", v => v == "");
        }

        [Fact]
        public async Task PingAnswersPong()
        {
            using var client = await SkyClient.Connect(server);
            client.WaitFor("aircraft/title", v => v != "");
            await client.Send(new { type = "PING" });
            client.WaitFor("PONG", v => true);
        }

        [Fact]
        public async Task AFlightLoadsAndReloads()
        {
            await server.Http.GetStringAsync("/Data/DocumentContent?path=flights&command=GetDirContents&arguments=" + Uri.EscapeDataString("{\"pathInfo\":[]}"));
            var flight = Path.Combine(server.DataFolder, "flights", "saved", "test.flt");
            Directory.CreateDirectory(Path.GetDirectoryName(flight));
            File.WriteAllText(flight, "[Main]");
            // Loads counts the log lines that name this flight's full path, so the first load and
            // the reload each add one.
            int Loads() => server.Log.Split('\n').Count(l => l.Contains("FLT file detected " + flight));
            using var client = await SkyClient.Connect(server);
            await client.Send(new { type = "flightload", eventName = "flt", value = "saved/test.flt" });
            server.WaitFor("FLT file detected " + flight, TimeSpan.FromSeconds(30));
            await client.Send(new { type = "flightload", eventName = "reload", value = "" });
            var until = DateTime.Now.AddSeconds(30);
            // Polls every 100 ms for up to 30 seconds until the reload brings the count to 2.
            while (Loads() < 2 && DateTime.Now < until)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(2, Loads());
        }

        [Fact]
        public async Task WhenTheSimulatorQuitsClientsAreResetAndRefreshOnReconnect()
        {
            // As the page does: on RESET it closes its socket and connects again with its session.
            using (var client = await SkyClient.Connect(server))
            {
                client.WaitFor("aircraft/title", v => v != "");
                // Writing an empty quit file into the SimConnect stubs folder is expected to make
                // the open socket receive RESET.
                File.WriteAllText(Path.Combine(ServerFixture.RepoRoot, "stubs", "SimConnect", "quit"), "");
                client.WaitFor("RESET", v => true);
            }
            // The first client has been disposed by now; the reconnect must again receive the full
            // title and stay connected.
            Thread.Sleep(500);
            using var again = await SkyClient.Connect(server);
            again.WaitFor("aircraft/title", v => v == "Cessna Skyhawk Stand-in");
            await again.AssertConnected();
        }
    }
}
