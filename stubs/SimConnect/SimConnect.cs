// Stand-in for Microsoft.FlightSimulator.SimConnect (the simulator's client library; the simulator is not
// available here). It plays a simulator with one aircraft standing on the ground, whose variables start from
// sim.json beside this file. Only the members that SkyConnector and SkyInterface call.
// The simulator quits when a file named "quit" appears beside sim.json (it is removed); a new connection starts it again.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace Microsoft.FlightSimulator.SimConnect
{
    public enum SIMCONNECT_DATATYPE
    {
        INVALID, INT32, INT64, FLOAT32, FLOAT64, STRING8, STRING32, STRING64, STRING128, STRING256, STRING260, STRINGV,
        INITPOSITION, MARKERSTATE, WAYPOINT, LATLONALT, XYZ, MAX
    }

    [Flags]
    public enum SIMCONNECT_DATA_REQUEST_FLAG
    {
        DEFAULT = 0x00000000,
        CHANGED = 0x00000001,
        TAGGED = 0x00000002
    }

    public enum SIMCONNECT_PERIOD
    {
        NEVER, ONCE, VISUAL_FRAME, SIM_FRAME, SECOND
    }

    public enum SIMCONNECT_EVENT_FLAG
    {
        GROUPID_IS_PRIORITY
    }

    public class SIMCONNECT_RECV
    {
        public uint dwID;
    }

    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV
    {
    }

    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV
    {
        public uint dwException;
    }

    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV
    {
        public uint uEventID;
        public uint dwData;
    }

    public class SIMCONNECT_RECV_EVENT_FILENAME : SIMCONNECT_RECV_EVENT
    {
        public string szFileName;
        public uint dwFlags;
    }

    public class SIMCONNECT_RECV_EVENT_FRAME : SIMCONNECT_RECV_EVENT
    {
        public float fFrameRate;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
    {
        public uint dwRequestID;
        public uint dwFlags;
        public object[] dwData;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE : SIMCONNECT_RECV_SIMOBJECT_DATA
    {
    }

    public class SIMCONNECT_RECV_CLIENT_DATA : SIMCONNECT_RECV_SIMOBJECT_DATA
    {
    }

    public class SIMCONNECT_RECV_SYSTEM_STATE : SIMCONNECT_RECV
    {
        public uint dwRequestID;
        public uint dwInteger;
        public float fFloat;
        public string szString;
    }

    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = uint.MaxValue;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;
        public const uint SIMCONNECT_GROUP_PRIORITY_HIGHEST = 1;
        public const uint SIMCONNECT_GROUP_PRIORITY_STANDARD = 1900000000;
        public const uint SIMCONNECT_GROUP_PRIORITY_DEFAULT = 2000000000;
        public const uint SIMCONNECT_GROUP_PRIORITY_LOWEST = 4000000000;

        public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
        public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV data);
        public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
        public delegate void RecvSimobjectDataEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data);
        public delegate void RecvSimobjectDataBytypeEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data);
        public delegate void RecvClientDataEventHandler(SimConnect sender, SIMCONNECT_RECV_CLIENT_DATA data);
        public delegate void RecvEventEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT data);
        public delegate void RecvEventFilenameEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT_FILENAME data);
        public delegate void RecvEventFrameEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT_FRAME data);
        public delegate void RecvSystemStateEventHandler(SimConnect sender, SIMCONNECT_RECV_SYSTEM_STATE data);

        public event RecvOpenEventHandler OnRecvOpen;
        public event RecvQuitEventHandler OnRecvQuit;
        public event RecvExceptionEventHandler OnRecvException;
        public event RecvSimobjectDataEventHandler OnRecvSimobjectData;
        public event RecvSimobjectDataBytypeEventHandler OnRecvSimobjectDataBytype;
        public event RecvClientDataEventHandler OnRecvClientData;
        public event RecvEventEventHandler OnRecvEvent;
        public event RecvEventFilenameEventHandler OnRecvEventFilename;
        public event RecvEventFrameEventHandler OnRecvEventFrame;
        public event RecvSystemStateEventHandler OnRecvSystemState;

        private class Request
        {
            public uint RequestId;
            public uint DefineId;
            public SIMCONNECT_PERIOD Period;
            public SIMCONNECT_DATA_REQUEST_FLAG Flags;
            public uint Interval;
            public double Due;
            public object Last;
        }

        // The simulation variables, kept in the units the client names (no conversion).
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentQueue<Action> messages = new ConcurrentQueue<Action>();
        private readonly ConcurrentDictionary<uint, string> definitions = new ConcurrentDictionary<uint, string>();
        private readonly ConcurrentDictionary<uint, Type> structs = new ConcurrentDictionary<uint, Type>();
        private readonly ConcurrentDictionary<uint, Request> requests = new ConcurrentDictionary<uint, Request>();
        private readonly ConcurrentDictionary<uint, string> clientEvents = new ConcurrentDictionary<uint, string>();
        private readonly ConcurrentDictionary<uint, uint> notificationGroups = new ConcurrentDictionary<uint, uint>();
        private readonly ConcurrentDictionary<string, uint> systemEvents = new ConcurrentDictionary<string, uint>();
        // The last file announced by each system event, which RequestSystemState reports.
        private readonly ConcurrentDictionary<string, string> files = new ConcurrentDictionary<string, string>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly string aircraftFile;
        private readonly string quitFile;
        private long frames;
        private double lastFrameTime;

        public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle hEventHandle, uint ConfigIndex)
        {
            // No simulator is contacted: the variables come from sim.json beside the source file,
            // so construction succeeds whenever that file parses, whereas SimConnect's constructor
            // throws a COMException when no simulator is running.
            string folder = Path.GetDirectoryName(SourceFile());
            quitFile = Path.Combine(folder, "quit");
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "sim.json")), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
            {
                aircraftFile = Path.GetFullPath(Path.Combine(folder, json.RootElement.GetProperty("aircraft").GetString()));
                foreach (JsonProperty variable in json.RootElement.GetProperty("variables").EnumerateObject())
                {
                    variables[variable.Name] = variable.Value.ValueKind == JsonValueKind.String ? (object)variable.Value.GetString() : variable.Value.GetDouble();
                }
            }
            messages.Enqueue(() => OnRecvOpen?.Invoke(this, new SIMCONNECT_RECV_OPEN()));
        }

        private static string SourceFile([CallerFilePath] string path = "")
        {
            return path;
        }

        private static uint Id(Enum id)
        {
            return Convert.ToUInt32(id);
        }

        /// <summary>
        /// One simulation frame: the aircraft is announced on the first, then a Frame event and the
        /// data that is due. Every queued message is raised here, on the caller's thread.
        /// </summary>
        public void ReceiveMessage()
        {
            if (File.Exists(quitFile))
            {
                File.Delete(quitFile);
                OnRecvQuit?.Invoke(this, new SIMCONNECT_RECV());
                return;
            }
            double now = clock.Elapsed.TotalSeconds;
            if (frames++ == 0)
            {
                SendFilename("AircraftLoaded", aircraftFile);
            }
            uint frameEvent;
            if (systemEvents.TryGetValue("Frame", out frameEvent))
            {
                var frame = new SIMCONNECT_RECV_EVENT_FRAME { uEventID = frameEvent, fFrameRate = (float)(1 / (now - lastFrameTime)) };
                messages.Enqueue(() => OnRecvEventFrame?.Invoke(this, frame));
            }
            lastFrameTime = now;
            foreach (Request request in requests.Values)
            {
                if (request.Period >= SIMCONNECT_PERIOD.VISUAL_FRAME && Now(request) >= request.Due) Sample(request);
            }
            Action message;
            while (messages.TryDequeue(out message))
            {
                message();
            }
        }

        public void Dispose()
        {
            // Definitions, event mappings, subscriptions and variables are kept, and
            // ReceiveMessage goes on working afterwards, whereas SimConnect's Dispose closes the
            // connection to the simulator.
            requests.Clear();
            messages.Clear();
        }

        public void AddToDataDefinition(Enum DefineID, string DatumName, string UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID)
        {
            // Only the variable's name is kept, and a later call for the same definition replaces
            // it, so each definition reads one variable. SimConnect appends every datum to the
            // definition, converts it to UnitsName and uses fEpsilon for CHANGED requests; here
            // the units, the type, the epsilon and the datum ID are all ignored.
            definitions[Id(DefineID)] = DatumName;
        }

        public void RegisterDataDefineStruct<T>(Enum dwID)
        {
            structs[Id(dwID)] = typeof(T);
        }

        public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period, SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit)
        {
            var request = new Request { RequestId = Id(RequestID), DefineId = Id(DefineID), Period = Period, Flags = Flags, Interval = interval };
            requests.TryRemove(request.RequestId, out _);
            if (Period != SIMCONNECT_PERIOD.NEVER)
            {
                // ObjectID, origin and limit are ignored, and the first value is queued at once.
                // In SimConnect, origin delays the first send by that many periods and limit caps
                // the number of sends.
                Sample(request);
                requests[request.RequestId] = request;
            }
        }

        public void SetDataOnSimObject(Enum DefineID, uint ObjectID, uint Flags, object pDataSet)
        {
            // A string struct is kept as its text.
            Set(definitions[Id(DefineID)], pDataSet.GetType().IsPrimitive ? pDataSet : pDataSet.GetType().GetFields()[0].GetValue(pDataSet));
        }

        public void RequestSystemState(Enum RequestID, string szState)
        {
            string file;
            files.TryGetValue(szState, out file);
            // Only szString is filled, with the last file the system event of that name announced,
            // or empty. dwInteger and fFloat stay 0 for every state, whereas the simulator fills
            // the integer for states such as Sim.
            var state = new SIMCONNECT_RECV_SYSTEM_STATE { dwRequestID = Id(RequestID), szString = file ?? "" };
            messages.Enqueue(() => OnRecvSystemState?.Invoke(this, state));
        }

        public void MapClientEventToSimEvent(Enum EventID, string EventName)
        {
            clientEvents[Id(EventID)] = EventName;
        }

        public void AddClientEventToNotificationGroup(Enum GroupID, Enum EventID, bool bMaskable)
        {
            notificationGroups[Id(EventID)] = Id(GroupID);
        }

        public void SetNotificationGroupPriority(Enum GroupID, uint uPriority)
        {
            // With one client there is nothing to order by priority.
        }

        public void SubscribeToSystemEvent(Enum EventID, string SystemEventName)
        {
            systemEvents[SystemEventName] = Id(EventID);
        }

        public void TransmitClientEvent(uint ObjectID, Enum EventID, uint dwData, Enum GroupID, SIMCONNECT_EVENT_FLAG Flags)
        {
            // ObjectID, GroupID and Flags are ignored. An event changes a variable only when
            // ApplyEvent finds a SkyFunction that maps it, while the simulator applies every event
            // it knows.
            uint eventId = Id(EventID);
            string name;
            if (clientEvents.TryGetValue(eventId, out name))
            {
                ApplyEvent(name, dwData);
            }
            if (notificationGroups.ContainsKey(eventId))
            {
                var received = new SIMCONNECT_RECV_EVENT { uEventID = eventId, dwData = dwData };
                messages.Enqueue(() => OnRecvEvent?.Invoke(this, received));
            }
        }

        public void FlightLoad(string szFileName)
        {
            // Nothing is loaded: only FlightLoaded is announced and the variables stay as they
            // are, whereas SimConnect loads the saved flight into the simulator.
            SendFilename("FlightLoaded", szFileName);
        }

        public void FlightPlanLoad(string szFileName)
        {
            // An empty name clears the plan, so the GPS has none active.
            Set("GPS IS ACTIVE FLIGHT PLAN", szFileName == "" ? 0 : 1);
            SendFilename("FlightPlanActivated", szFileName);
        }

        private void SendFilename(string systemEvent, string file)
        {
            files[systemEvent] = file;
            uint eventId;
            if (systemEvents.TryGetValue(systemEvent, out eventId))
            {
                var data = new SIMCONNECT_RECV_EVENT_FILENAME { uEventID = eventId, szFileName = file };
                messages.Enqueue(() => OnRecvEventFilename?.Invoke(this, data));
            }
        }

        // The plain effect of a client event on the variable of the SkyFunction that maps it: its set event
        // writes the data, *_INC / *_DEC steps the value, and on, off and toggle events switch an int variable.
        private void ApplyEvent(string name, uint data)
        {
            var function = global::SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values.FirstOrDefault(f => !f.FakeFunction && f.DataDef != null &&
                new[] { f.EventSet, f.EventUp, f.EventDown, f.EventOn, f.EventOff, f.EventToggle }.Contains(name));
            if (function == null)
            {
                return;
            }
            string variable = function.DataDef.Name;
            bool isSwitch = function.DataDef.ObjectType == "int";
            double current = Convert.ToDouble(Get(variable) ?? 0, CultureInfo.InvariantCulture);
            Match step = Regex.Match(name, "_(INC|DEC)R?$");
            if (name == function.EventSet) Set(variable, (int)data);
            else if (step.Success) Set(variable, current + (step.Groups[1].Value == "INC" ? 1 : -1) * Convert.ToDouble(function.ValueStep ?? 1));
            else if (isSwitch && name == function.EventOn) Set(variable, function.ValueOn ?? 1);
            else if (isSwitch && name == function.EventOff) Set(variable, function.ValueOff ?? 0);
            else if (isSwitch && name == function.EventToggle) Set(variable, current == Convert.ToDouble(function.ValueOn ?? 1) ? function.ValueOff ?? 0 : function.ValueOn ?? 1);
        }

        private double Now(Request request)
        {
            return request.Period == SIMCONNECT_PERIOD.SECOND ? clock.Elapsed.TotalSeconds : frames;
        }

        // Sends the request's value now, unless it asks for changes only and the value is the last one sent.
        private void Sample(Request request)
        {
            request.Due = Now(request) + request.Interval + 1;
            object value = Read(request.DefineId);
            if (request.Flags.HasFlag(SIMCONNECT_DATA_REQUEST_FLAG.CHANGED) && Equals(value, request.Last))
            {
                return;
            }
            request.Last = value;
            var data = new SIMCONNECT_RECV_SIMOBJECT_DATA { dwRequestID = request.RequestId, dwFlags = (uint)request.Flags, dwData = new object[] { value } };
            messages.Enqueue(() => OnRecvSimobjectData?.Invoke(this, data));
        }

        // The variable as one value of the struct registered for its definition: bool, float, int or a
        // struct of one string field.
        private object Read(uint defineId)
        {
            Type type = structs[defineId];
            object value = Get(definitions[defineId]);
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(value ?? 0, type, CultureInfo.InvariantCulture);
            }
            object text = Activator.CreateInstance(type);
            type.GetFields()[0].SetValue(text, Convert.ToString(value ?? "", CultureInfo.InvariantCulture));
            return text;
        }

        // Variables not in the table read as null (0 or ""); the times follow the machine clock.
        private object Get(string name)
        {
            if (name.Equals("LOCAL TIME", StringComparison.OrdinalIgnoreCase)) return Math.Floor(DateTime.Now.TimeOfDay.TotalSeconds);
            if (name.Equals("ZULU TIME", StringComparison.OrdinalIgnoreCase)) return Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds);
            lock (variables)
            {
                object value;
                return variables.TryGetValue(name, out value) ? value : null;
            }
        }

        private void Set(string name, object value)
        {
            lock (variables)
            {
                variables[name] = value;
            }
        }
    }
}
