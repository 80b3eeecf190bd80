/*
 * Serves a WebSocket endpoint that streams simulator function values to a browser client and
 * carries the client's commands back into the simulator interface. Map adds WebSocket middleware
 * and Acceptor; each accepted socket gets a SocketHandler. Its constructor starts ProcessThread,
 * which resolves the session, sends a full snapshot and then polls every function, pushing changed
 * values. Acceptor meanwhile awaits EchoLoop, which parses incoming JSON commands and dispatches
 * them by type. Both loops share the socket, the session's userData cache and _lock, which
 * serializes every SendAsync.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SkyConnect;
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CalroTra
{
    public class SocketHandler
    {
        /// <summary>
        /// Checked on every pass of ProcessThread's loop; volatile so that thread sees a write made
        /// on another thread.
        /// </summary>
        private volatile bool _shouldStop;
        public Thread mainThread;
        /// <summary>
        /// Also passed to WebSocketOptions.ReceiveBufferSize in Map, so the middleware buffer and
        /// EchoLoop's receive buffer are the same size.
        /// </summary>
        public const int BufferSize = 4096;

        /// <summary>
        /// Assigned by ProcessThread on the background thread, not by the constructor; EchoLoop
        /// reads it for the cached values and key.
        /// </summary>
        SkSc_Session ses;
        WebSocket socket;
        HttpContext contexto;
        /// <summary>
        /// A WebSocket allows only one send in progress at a time, and sends come from both the
        /// background thread and EchoLoop, so every send holds this lock and blocks with Wait()
        /// until the frame is written.
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// Private, so Acceptor is the only creator; the background thread starts at once, so
        /// ProcessThread runs at the same time as the EchoLoop that Acceptor awaits next.
        /// </summary>
        private SocketHandler(WebSocket socket, HttpContext hc)
        {
            try
            {
                this.socket = socket;
                this.contexto = hc;

                string zSession = contexto.Session.GetString("Aviator_Session");

                mainThread = new Thread(ProcessThread);
                mainThread.Start();
            }
            catch (Exception Ex)
            {
                SkScLogger.LogException(Ex, "SocketHandler Creator", "ERROR");
            }
        }

        /// <summary>
        /// Sends a full snapshot: after ses.ClearSession() it records each function's current value
        /// in userData and sends that function as one JSON text frame. TryAdd does not overwrite a
        /// key that is already present. Each function has its own try, so one failed send or
        /// serialization is logged and the rest still go out. The flag is cleared only after the
        /// whole pass.
        /// </summary>
        public void RefreshSession()
        {
            ses.ClearSession();
            foreach (var skyFunction in SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values)
            {
                try
                {
                    ses.userData.TryAdd(skyFunction.Function, skyFunction.DataDef.DataValue);
                    var json = JsonConvert.SerializeObject(skyFunction);
                    var bytes = new System.ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(json));
                    lock (_lock) socket.SendAsync(bytes, System.Net.WebSockets.WebSocketMessageType.Text, true, System.Threading.CancellationToken.None).Wait();
                }
                catch (Exception Ex)
                {
                    SkScLogger.LogException(Ex, "SocketHandler RefreshSession", "ERROR");
                }
            }
            ses.isToRefreshSession = false;
        }

        /// <summary>
        /// Sends one marker frame whose Category and Function are both "RESET" with Id 0, then
        /// clears the flag; userData is left as it is.
        /// </summary>
        public void ResetClientSession()
        {
            var skyFunction = new SkyFunction()
            {
                Id = 0,
                Category = "RESET",
                Function = "RESET"
            };
            var json = JsonConvert.SerializeObject(skyFunction);
            var bytes = new System.ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(json));
            lock (_lock) socket.SendAsync(bytes, System.Net.WebSockets.WebSocketMessageType.Text, true, System.Threading.CancellationToken.None).Wait();
            ses.isToResetClient = false;
        }

        /// <summary>
        /// Background worker for one socket. It finds the session named by the "Aviator_Session"
        /// value, or creates and registers a new one, and sends the first snapshot. It then polls
        /// every 50 ms, handling reset and refresh requests flagged on the session before sending
        /// only the values that changed.
        /// </summary>
        public void ProcessThread()
        {
            try
            {
                string zSession = contexto.Session.GetString("Aviator_Session");
                ses = SkSc_Sessions.GetSession(zSession);
                if (ses == null)
                {
                    // The WebSocket response has started, so the new session cannot go into the cookie.
                    ses = new SkSc_Session();
                    SkSc_Sessions.AddSession(ses);
                }
                // If anything above throws, the error is logged and ses may still be null, in
                // which case the loop below never runs.
                RefreshSession();
            }
            catch (Exception Ex)
            {
                SkScLogger.LogException(Ex, "SocketHandler GetSession", "ERROR");
            }

            // Ends when _shouldStop is set, when there is no session, or when the socket leaves
            // the Open state, which also ends EchoLoop's loop.
            while (!_shouldStop && ses != null && socket.State == WebSocketState.Open)
            {
                try
                {
                    
                    DateTime dStart = DateTime.Now;

                    //grab and send all differences from the live data
                    if (ses.isToResetClient)
                    {
                        ResetClientSession();
                        Thread.Sleep(100);
                    }

                    if (ses.isToRefreshSession)
                    {
                        RefreshSession();
                        Thread.Sleep(100);
                    }

                    foreach (var skyFunction in SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values)
                    {
                        bool isDifferent = false;
                        // A function not yet in the cache is always sent, whatever the parking
                        // state.
                        if (!ses.userData.ContainsKey(skyFunction.Function))
                        {
                            ses.userData.TryAdd(skyFunction.Function, skyFunction.DataDef.DataValue);
                            isDifferent = true;
                        }else
                        {
                            // A cached function is compared only if it is the title or the parking
                            // state, or if a cached parking state exists and is not "1". Example:
                            // with parkingstate cached as "1", a changed title is sent, but other
                            // changed values are held back until parkingstate changes away from
                            // "1"; that change is sent itself and opens the comparison for the
                            // others.
                            isDifferent = skyFunction.Function == "aircraft/title" || skyFunction.Function == "aircraft/parkingstate" || (ses.userData.ContainsKey("aircraft/parkingstate") && ses.userData["aircraft/parkingstate"] != "1") ? 
                                ((ses.userData.ContainsKey(skyFunction.Function) && ses.userData[skyFunction.Function] != skyFunction.DataDef.DataValue)) : isDifferent;
                            
                        }
                        if (isDifferent)
                        {
                            try
                            {
                                var json = JsonConvert.SerializeObject(skyFunction);
                                var bytes = new System.ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(json));
                                lock (_lock) socket.SendAsync(bytes, System.Net.WebSockets.WebSocketMessageType.Text, true, System.Threading.CancellationToken.None).Wait();
                                // The cache is updated only after the send succeeds, so a failed
                                // send leaves the old value in place and the change is sent again
                                // on the next pass.
                                ses.userData[skyFunction.Function] = skyFunction.DataDef.DataValue;
                            }catch(Exception Ex)
                            {
                                SkScLogger.LogException(Ex, "SocketHandler SerializeObject", "ERROR");
                            }
                        }                        
                    }
                }
                catch (Exception Ex)
                {
                    SkScLogger.LogException(Ex, "SocketHandler ProcessThread", "ERROR");
                }
                // Runs after an exception too, so a failure that keeps recurring is retried every
                // 50 ms instead of in a tight loop.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Serializes one SkyFunction and sends it as a single text frame under the same lock as
        /// the other senders.
        /// </summary>
        void SH_OnRecvFunction(SkyFunction skyFunction)
        {
            string json = JsonConvert.SerializeObject(skyFunction);
            var bytes = new System.ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(json));
            lock (_lock) socket.SendAsync(bytes, System.Net.WebSockets.WebSocketMessageType.Text, true, System.Threading.CancellationToken.None).Wait();
        }
        /// <summary>
        /// Receive and dispatch loop for client commands, running until the socket leaves the Open
        /// state. Each message is JSON with a "type" field that selects function, event, music,
        /// flightload or PING handling.
        /// </summary>
        async Task EchoLoop()
        {
            byte[] buffer = new byte[BufferSize];
            var seg = new System.ArraySegment<byte>(buffer);
            bool ws_error = false;
            WebSocketReceiveResult incoming = null;
            while (socket.State == WebSocketState.Open)
            {
                try
                {
                    ws_error = false;
                    try
                    {
                        // A receive failure only sets ws_error; that pass is skipped and the loop
                        // re-checks the socket state.
                        incoming = await socket.ReceiveAsync(seg, CancellationToken.None);
                    }
#pragma warning disable CA1031 // Do not catch general exception types
                    catch
                    {
                        ws_error = true;
                    }
#pragma warning restore CA1031 // Do not catch general exception types
                    if (!ws_error && incoming != null)
                    {
                        // Only the first incoming.Count bytes are valid for this receive, so they
                        // are copied out of the shared buffer before decoding. Each receive result
                        // is parsed on its own, holding at most BufferSize bytes.
                        byte[] buf = new byte[incoming.Count];
                        Array.Copy(seg.ToArray(), 0, buf, 0, incoming.Count);
                        string zRX = Encoding.Default.GetString(buf).TrimEnd('\0');
                        if (zRX != string.Empty)
                        {
                            // Invalid JSON throws here, outside the inner try, so it is logged by
                            // the outer catch under the same label.
                            dynamic res = JsonConvert.DeserializeObject(zRX);
                            try
                            {
                                // A field missing from the JSON comes back as null, so a message
                                // without "type" matches no case and is ignored.
                                string zType = res.type;
                                // PING messages are not logged, which keeps the keepalive traffic
                                // out of the log.
                                if (zType != null && zType != "PING")
                                {
                                    SkScLogger.Log("COMMAND received " + zRX, "INFO");
                                }
                                switch (zType)
                                {
                                    case "function":
                                        {
                                            string functionName = res.name;
                                            string action = res.action;
                                            string value = res.value;
                                            switch (functionName)
                                            {
                                                // With simulatorCode 1 or 2 the generic OBS command
                                                // is routed through cached autopilot values: only
                                                // when navgps is cached as 0, navsrc1 equal to 1
                                                // selects obs1 and any other value selects obs2.
                                                // Example: navgps 0 and navsrc1 2 with an action
                                                // other than sync calls FunctionCall on
                                                // "indicators/obs2"; the same message with action
                                                // sync calls ObsSync2. With navgps non-zero or
                                                // either key missing, nothing is done.
                                                case "indicators/obs":
                                                    if (SkyConnect.staticSkyInterface.simulatorCode == 1 || SkyConnect.staticSkyInterface.simulatorCode == 2)
                                                    {
                                                        if (ses.userData.Count > 0 && ses.userData.ContainsKey("autopilot/navgps") && ses.userData.ContainsKey("autopilot/navsrc1") && Convert.ToInt32(ses.userData["autopilot/navgps"]) == 0)
                                                        {
                                                            var skyFunction = Convert.ToInt32(ses.userData["autopilot/navsrc1"]) == 1 ? SkyConnect.staticSkyInterface.skyInterface.GetFunction("indicators/obs1") : SkyConnect.staticSkyInterface.skyInterface.GetFunction("indicators/obs2");
                                                            if (skyFunction != null)
                                                            {
                                                                if (action != "sync")
                                                                {
                                                                    SkyConnect.staticSkyInterface.skyInterface.FunctionCall(skyFunction.Function, action, value);
                                                                }
                                                                else
                                                                {
                                                                    if (Convert.ToInt32(ses.userData["autopilot/navsrc1"]) == 1)
                                                                    {
                                                                        SkyConnect.staticSkyInterface.ObsSync1();
                                                                    }
                                                                    else
                                                                    {
                                                                        SkyConnect.staticSkyInterface.ObsSync2();
                                                                    }                                                                
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With any other simulatorCode the command goes to
                                                        // the function under its own name, and sync uses
                                                        // ObsSyncXP instead.
                                                        if (action != "sync")
                                                        {
                                                            SkyConnect.staticSkyInterface.skyInterface.FunctionCall(functionName, action, value);
                                                        }
                                                        else
                                                        {
                                                            SkyConnect.staticSkyInterface.ObsSyncXP();
                                                        }                                                        
                                                    }
                                                    break;
                                                case "knob/active_function":
                                                    // The session key is passed along with the value, so
                                                    // the active function is recorded per session.
                                                    SkyConnect.staticSkyInterface.skyInterface.setActiveFunction(value, ses.key);
                                                    break;
                                                default:
                                                    SkyConnect.staticSkyInterface.skyInterface.FunctionCall(functionName, action, value);
                                                    break;

                                            }
                                            break;
                                        }
                                    case "event":
                                        {
                                            string eventName = res.eventName;
                                            string value = res.value;
                                            // Event name and value are passed on unchanged.
                                            SkyConnect.staticSkyInterface.skyInterface.TransmitClientEvent(eventName, value);
                                            break;
                                        }
                                    case "music":
                                        {
                                            string eventName = res.eventName;
                                            string value = res.value;
#pragma warning disable CS8604 // Possible null reference argument.
                                            switch (eventName)
                                            {
                                                case "play_url":
                                                    SkyConnect.staticSkyInterface.skyPlayer.PlayMusicFromURL(value);
                                                    break;
                                                case "play_file":
                                                    {
                                                        // The file name from the client is resolved under
                                                        // the configured music folder; a name that resolves
                                                        // outside it gives null and is only logged.
                                                        string musicPath = CombineWithinFolder(SkScConfig.musicFolder, value);
                                                        if (musicPath != null)
                                                        {
                                                            SkyConnect.staticSkyInterface.skyPlayer.PlayMusicFromURL(musicPath);
                                                        }
                                                        else
                                                        {
                                                            SkScLogger.Log("play_file rejected, path outside music folder: " + value, "ERROR");
                                                        }
                                                        break;
                                                    }
                                                case "pause":
                                                    SkyConnect.staticSkyInterface.skyPlayer.PlayerPause();
                                                    break;
                                                case "play":
                                                    SkyConnect.staticSkyInterface.skyPlayer.PlayerPlay();
                                                    break;
                                                case "stop":
                                                    SkyConnect.staticSkyInterface.skyPlayer.PlayerStop();
                                                    break;
                                                case "toggle":
                                                    SkyConnect.staticSkyInterface.skyPlayer.PlayerToggle();
                                                    break;
                                                case "volume":
                                                    // Convert.ToInt32 gives 0 for a null string and
                                                    // throws on text that is not a number; the exception
                                                    // is caught below and neither volume call runs.
                                                    SkyConnect.staticSkyInterface.skyInterface.setMusicVolume(Convert.ToInt32(value));
                                                    SkyConnect.staticSkyInterface.skyPlayer.SetPlayerVolume(Convert.ToInt32(value));
                                                    break;
                                            }
#pragma warning restore CS8604 // Possible null reference argument.
                                            break;
                                        }
                                    case "flightload":
                                        {
                                            string eventName = res.eventName;
                                            string flightFile = res.value;
                                            // Forward slashes from the client become the platform
                                            // separator before the path is combined.
                                            flightFile = flightFile.Replace('/', System.IO.Path.DirectorySeparatorChar);
                                            // When the document folder, event name and file are
                                            // all present the file is loaded. If any one is empty,
                                            // the message is treated as a clear request instead.
                                            // Example: eventName "pln" with an empty value calls
                                            // FlightPlanClear, and "reload" loads lastFLTFilename
                                            // again.
                                            if (!string.IsNullOrEmpty(SkScConfig.documentFolder) && !string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(flightFile))
                                            {
                                                SkScLogger.Log("flightload command received: " + eventName + " " + flightFile, "INFO");
                                                string filePath = CombineWithinFolder(SkScConfig.documentFolder, flightFile);
                                                if (filePath == null)
                                                {
                                                    SkScLogger.Log("flightload rejected, path outside document folder: " + flightFile, "ERROR");
                                                    break;
                                                }

                                                // The event name is matched case-insensitively; an
                                                // unknown name does nothing.
                                                switch (eventName.ToLower())
                                                {
                                                    case "flt":
                                                        SkyConnect.staticSkyInterface.skyInterface.FlightLoad(filePath);
                                                        break;
                                                    case "pln":
                                                        SkyConnect.staticSkyInterface.skyInterface.FlightPlanLoad(filePath);
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                SkScLogger.Log("flightclear command received: " + eventName + " " + flightFile, "INFO");
                                                string filePath = System.IO.Path.Combine(SkScConfig.documentFolder, flightFile);

                                                switch (eventName.ToLower())
                                                {
                                                    case "flt":
                                                        SkyConnect.staticSkyInterface.skyInterface.FlightClear();
                                                        break;
                                                    case "pln":
                                                        SkyConnect.staticSkyInterface.skyInterface.FlightPlanClear();
                                                        break;
                                                    case "reload":
                                                        SkyConnect.staticSkyInterface.skyInterface.FlightLoad(SkyConnect.staticSkyInterface.skyInterface.lastFLTFilename);
                                                        break;
                                                }
                                            }
                                            break;
                                        }
                                    case "PING":
                                        {
                                            // Replies with a frame whose Category and Function are
                                            // both "PONG", sent under the shared lock because the
                                            // background thread may be sending at the same moment.
                                            var strReturn = JsonConvert.SerializeObject(new SkyFunction()
                                            {
                                                Id = 0,
                                                Category = "PONG",
                                                Function = "PONG"
                                            });
                                            var bytes = new System.ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(strReturn));
                                            lock (_lock) socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                                            break;
                                        }
                                }
                            }
#pragma warning disable CA1031 // Do not catch general exception types
                            catch (Exception Ex)
                            {
                                SkScLogger.LogException(Ex, "SocketHandler EchoLoop", "ERROR");
                            }
#pragma warning restore CA1031 // Do not catch general exception types
                        }
                    }
                }
                catch (Exception Ex)
                {
                    SkScLogger.LogException(Ex, "SocketHandler EchoLoop", "ERROR");
                }
                // Yields the rest of the thread's time slice before the next receive.
                Thread.Sleep(0);
            }
        }

        /// <summary>
        /// Returns the full path of relativePath under baseFolder, or null when it resolves outside
        /// it. Both paths are made absolute, so ".." parts and rooted inputs are resolved first.
        /// The prefix always ends in a separator, so "C:\Docs" does not accept "C:\DocsOld\a.flt".
        /// Example: base "C:\Docs" with "..\x.flt" gives "C:\x.flt", which lacks the prefix
        /// "C:\Docs\", so the result is null. An empty relativePath resolves to the folder itself
        /// and is rejected the same way. An empty baseFolder means the current directory, and the
        /// comparison ignores case.
        /// </summary>
        private static string CombineWithinFolder(string baseFolder, string relativePath)
        {
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, relativePath));
            string prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// Middleware for every request. A WebSocket request is accepted and handed to a new
        /// SocketHandler, and the request stays open while EchoLoop runs. Exceptions are logged and
        /// not rethrown.
        /// </summary>
        private static async Task Acceptor(HttpContext hc, Func<Task> next)
        {
            try
            {
                if (!hc.WebSockets.IsWebSocketRequest)
                    return;

                var socket = await hc.WebSockets.AcceptWebSocketAsync();
                string zSession = hc.Session.GetString("Aviator_Session");
                SocketHandler sh = new SocketHandler(socket, hc);
                await sh.EchoLoop();
                Thread.Sleep(0);
            }
            catch (Exception Ex)
            {
                SkScLogger.LogException(Ex, "SocketHandler Acceptor", "ERROR");
            }
        }

        /// <summary>
        /// UseWebSockets is registered before Acceptor because Acceptor relies on its WebSocket
        /// support; the keepalive interval is 120 seconds.
        /// </summary>
        public static void Map(IApplicationBuilder app)
        {
            try
            {
                var wsOptions = new WebSocketOptions()
                {
                    KeepAliveInterval = TimeSpan.FromSeconds(120),
                    ReceiveBufferSize = BufferSize
                };
                app.UseWebSockets(wsOptions);
                app.Use(Acceptor);
            }
            catch (Exception Ex)
            {
                SkScLogger.LogException(Ex, "SocketHandler Map", "ERROR");
            }
        }
    }
}
