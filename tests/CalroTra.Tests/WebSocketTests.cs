namespace CalroTra.Tests
{
    // Issue 3: the WebSocket /ws, from the program's start, against the simulator and player stand-ins.
    [Collection("server")]
    public class WebSocketTests
    {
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
            Thread.Sleep(1500);
            var first = client.Received.Count;
            Assert.True(first > 100, "all functions are sent on connect: " + first);
            Assert.True(client.Received.Count(m => m.Contains("\"Function\":\"aircraft/title\"")) == 1);

            await client.Send(new { type = "function", name = "autopilot/altitude_selected", action = "set", value = "4500" });
            client.WaitFor("autopilot/altitude_selected", v => v == "4500", 2);
            Assert.True(client.Received.Count - first < 20, "only changes follow");
        }
    }
}
