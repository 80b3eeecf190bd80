/*
 * A WebSocket client of the program's /ws endpoint. It optionally sends the session cookie that
 * the fixture's HttpClient has gathered. Connect starts a background loop that appends every
 * message to Received and stores the latest DataValue per function in Values. Tests send commands
 * with Send or Function, then poll Values through WaitFor, which sleeps between checks instead of
 * awaiting messages. Messages travel as ASCII-encoded JSON in both directions.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalroTra.Tests
{
    // A WebSocket client of /ws, as the browser's page is: it keeps the latest value of each function.
    public class SkyClient : IDisposable
    {
        /// <summary>
        /// Keyed by each message's Function field. A message without a DataDef object stores "".
        /// These collections are concurrent because the receive loop writes them while the test
        /// thread reads them.
        /// </summary>
        public readonly ConcurrentDictionary<string, string> Values = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Every raw message in arrival order; the first simulator test scans it for categories.
        /// </summary>
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        private readonly ClientWebSocket socket = new ClientWebSocket();

        /// <summary>
        /// Passing false for withSession connects with no cookie, even if a page was visited.
        /// </summary>
        public static async Task<SkyClient> Connect(ServerFixture server, bool withSession = true)
        {
            var client = new SkyClient();
            // The session cookie that the pages get, if the test visited one.
            var cookies = server.Cookies.GetCookieHeader(server.Http.BaseAddress);
            if (withSession && !string.IsNullOrEmpty(cookies))
            {
                client.socket.Options.SetRequestHeader("Cookie", cookies);
            }
            await client.socket.ConnectAsync(new Uri("ws://127.0.0.1:" + ServerFixture.Port + "/ws"), CancellationToken.None);
            // The loop runs on its own and is never awaited; its end is seen only as Values no
            // longer changing.
            _ = client.ReceiveLoop();
            return client;
        }

        private async Task ReceiveLoop()
        {
            // A message larger than 64 KiB arrives over several receives, which the inner loop
            // appends until EndOfMessage.
            var buffer = new byte[65536];
            // Any exception ends the loop silently, including a message that is not a JSON object
            // and the receive that fails after Dispose aborts the socket.
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var message = new StringBuilder();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                        // ASCII decoding turns any byte above 127 into '?'.
                        message.Append(Encoding.ASCII.GetString(buffer, 0, result.Count));
                    }
                    while (!result.EndOfMessage);
                    Received.Enqueue(message.ToString());
                    var json = JObject.Parse(message.ToString());
                    Values[(string)json["Function"]] = json["DataDef"] is JObject data ? (string)data["DataValue"] : "";
                }
            }
            catch
            {
            }
        }

        public Task Send(object command)
        {
            // Anonymous objects serialise with their property names as JSON keys, e.g.
            // {"type":"function","name":"lights/beacon","action":"toggle","value":""}.
            var bytes = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(command));
            return socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }

        public Task Function(string name, string action, string value = "")
        {
            return Send(new { type = "function", name, action, value });
        }

        // FunctionCall acts only while the program is connected to the simulator, well after the first values came:
        // the heading bug steps up and back.
        public async Task AssertConnected()
        {
            // The three-second wait lets the connection settle. The heading must then be at 163,
            // so "up" gives 164 and "down" returns to 163.
            Thread.Sleep(3000);
            await Function("autopilot/heading_selected", "up");
            WaitFor("autopilot/heading_selected", v => v == "164");
            await Function("autopilot/heading_selected", "down");
            WaitFor("autopilot/heading_selected", v => v == "163");
        }

        // Waits until the function's latest value passes the check; returns that value.
        public string WaitFor(string function, Func<string, bool> check, int seconds = 10)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            // Holds the last value seen, or null if the function never arrived, for the failure
            // message.
            string value = null;
            while (DateTime.Now < until)
            {
                if (Values.TryGetValue(function, out value) && check(value))
                {
                    return value;
                }
                Thread.Sleep(50);
            }
            // Assert.Fail throws, so the return after it is reached only in form.
            Assert.Fail(function + " never passed the check; last value: " + value);
            return null;
        }

        public void Dispose()
        {
            // Abort closes without a closing handshake, which makes the pending receive fail and
            // ends ReceiveLoop.
            socket.Abort();
            socket.Dispose();
        }
    }
}
