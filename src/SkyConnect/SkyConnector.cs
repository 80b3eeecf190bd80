/*
 * Wraps a SimConnect session to a flight simulator: a background thread opens the connection,
 * pumps messages with ReceiveMessage and reconnects after any failure or quit. Callers register
 * data definitions, client events and system events through the Add methods. Each of these takes
 * the next id from a counter and stores the definition in a dictionary under that id, so incoming
 * messages can be matched back by id and forwarded through the public events. Those ids belong to
 * one session: openConnection clears both dictionaries and resets the counters, then OnSimConnect
 * is raised so subscribers can register again. A running frame-rate average from the Frame system
 * event also decides IsConnected.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading; // for threading
using System.Runtime.InteropServices; // for StructLayout
using Microsoft.FlightSimulator.SimConnect;
using CalroTra;

namespace SkyConnect
{
    public class SkyConnector
    {
        #region Enums

        /// <summary>
        /// The managed SimConnect calls take enum-typed ids, so the uint counters below are cast to
        /// these enums; the single member is never used as an id.
        /// </summary>
        enum DATA_REQUESTS : uint
        {
            Mok = 0xFFFFFFFF // Avoid warning
        }

        enum DEFINITIONS : uint
        {
            Mok = 0xFFFFFFFF // Avoid warning
        }

        enum EVENTS : uint
        {
            Mok = 0xFFFFFFFF // Avoid warning
        }

        enum SYSSTATES : uint
        {
            Mok = 0xFFFFFFFF // Avoid warning
        }

        #endregion

        #region string struct dataDef

        /// <summary>
        /// One fixed 256-character string laid out inline, so SimConnect can marshal string
        /// variables to and from a struct of known size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)] // this is how you can build your own data structure
        public struct StringStruct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string value;
        };

        #endregion




        #region private Vars

        /// <summary>
        /// Window message id handed to the SimConnect constructor together with Handle; messages
        /// are still pulled by ReceiveMessage in the loop thread.
        /// </summary>
        const int WM_USER_SIMCONNECT = 0x0402;

        private SimConnect simconnect = null;
        private Thread simConnectThread;
        /// <summary>
        /// Volatile because Stop and closeConnection write it from other threads while the loop
        /// thread reads it on each pass.
        /// </summary>
        private volatile bool simconnectQuit = false;

        #endregion

        #region public Events
        public event SimConnect.RecvSimobjectDataEventHandler OnRecvSimobjectData;
        public event SimConnect.RecvEventEventHandler OnRecvEvent;
        public event SimConnect.RecvEventFilenameEventHandler OnRecvFilename;
        public event EventHandler OnSimConnect;
        public event EventHandler OnSimDisconnect;
        #endregion

        #region public Properties
        public IntPtr Handle { get; private set; }
        private ulong _frameRateSum { get; set; } = 0;
        private ulong _frameRateSamples { get; set; } = 0;

        public int averageFrames { get; set; } = 0;
        public bool IsConnected
        {
            // Needs a session and a nonzero average frame rate, so it stays false until at least
            // one Frame event has arrived. Because averageFrames is only ever recomputed, it keeps
            // its last value across a reconnect.
            get { return (simconnect != null && averageFrames > 0); }
        }
        #endregion

        #region private Properties
        /// <summary>
        /// Id counters, incremented before use so the first id handed out is 1. The definition and
        /// event counters restart in openConnection; the system-state counter is not reset anywhere
        /// here.
        /// </summary>
        private uint _DEFINITIONS_Count { get; set; } = 0;
        private uint _EVENTS_Count { get; set; } = 0;
        private uint _SYSSTATE_Count { get; set; } = 0;

        #endregion


        #region Public dictionaries
        /// <summary>
        /// Keyed by the id given to each definition. For data the same number serves as definition
        /// id and request id, so replies are found by their dwRequestID.
        /// </summary>
        public ConcurrentDictionary<uint, DataDefinition> dataDefinitions = new ConcurrentDictionary<uint, DataDefinition>();
        public ConcurrentDictionary<uint, EventDefinition> eventDefinitions = new ConcurrentDictionary<uint, EventDefinition>();
        #endregion

        #region Constructor
        public SkyConnector()
        {            
            SkScLogger.Log("SkyConnector created", "INFO");         
        }
        #endregion

        #region public methods
        public void Start()
        {            
            simconnectQuit = false;
            // A new thread is made on each call, and IsBackground keeps it from holding the
            // process open at exit.
            simConnectThread = new Thread(StartSimConnectThread);
            simConnectThread.IsBackground = true;
            simConnectThread.Start();            
            SkScLogger.Log("SkyConnector started", "INFO");
        }

        public void Stop()
        {                        
            // The loop thread sees the flag, closes its own connection and ends, so the connection
            // is never disposed while the loop is using it.
            simconnectQuit = true;
            // Join waits until the loop has left and closeConnection has run; the null check
            // covers Stop being called before Start.
            simConnectThread?.Join();
            SkScLogger.Log("SkyConnector stopped", "INFO");
        }

        public void ClearSubscriptions()
        {
            // Only the local tables are emptied; nothing is sent to the simulator. The counters
            // restart only with no connection, as the simulator still holds the old ids.
            dataDefinitions.Clear();
            eventDefinitions.Clear();
            if (simconnect == null)
            {
                _DEFINITIONS_Count = 0;
                _EVENTS_Count = 0;
            }
        }

        public void AddDataDefinition(DataDefinition dataDef)
        {
            try
            {
                // With no session nothing is registered or stored, and the call returns silently,
                // so definitions must be added while connected, usually from OnSimConnect.
                if (simconnect != null)
                {
                    _DEFINITIONS_Count++;
                    var dataDefId = _DEFINITIONS_Count;
                    // Example: with two definitions already added, this one gets id 3, used below
                    // as both definition id and request id.
                    dataDef.Id = dataDefId;
                    // Register the data definition
                    simconnect.AddToDataDefinition((DEFINITIONS)dataDefId, dataDef.Name, dataDef.Units, dataDef.DataType, 0.0f, SimConnect.SIMCONNECT_UNUSED);
                    // The struct type must be registered before data is requested, so replies can
                    // be unpacked into objects of that type.
                    RegisterDataDefineStruct(dataDef);
                    // next call, request data                    
                    simconnect.RequestDataOnSimObject((DEFINITIONS)dataDefId, (DEFINITIONS)dataDefId, dataDef.ObjectId, dataDef.Period, dataDef.RequestFlag, 0, dataDef.PeriodInterval, 0);
                    // Stored last, so if any SimConnect call throws, the counter has still moved
                    // on but nothing is stored under that id.
                    dataDefinitions.TryAdd(dataDef.Id, dataDef);
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "AddDataDefinition exception: " + dataDef.Name, "ERROR");
            }
        }

        public void RegisterDataDefineStruct(DataDefinition dataDef)
        {
            try
            {
                // Picks the managed type SimConnect unpacks each reply into; any unrecognised
                // ObjectType is read as int. dataDef.Id must already be set, as the registration
                // is made under it.
                switch (dataDef.ObjectType.ToLower()) // ToLower to make it case insensitive
                {
                    case "bool":    simconnect.RegisterDataDefineStruct<bool>((DEFINITIONS)dataDef.Id);       break;
                    case "float":   simconnect.RegisterDataDefineStruct<float>((DEFINITIONS)dataDef.Id);      break;
                    case "int":     simconnect.RegisterDataDefineStruct<int>((DEFINITIONS)dataDef.Id);        break;
                    case "string":  simconnect.RegisterDataDefineStruct<StringStruct>((DEFINITIONS)dataDef.Id); break;
                    default:        simconnect.RegisterDataDefineStruct<int>((DEFINITIONS)dataDef.Id);        break; // unknown default
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "RegisterDataDefineStruct exception: " + dataDef.Name, "ERROR");                
            }
        }

        public void SetDataOnSimObject(string dataDefName, object value)
        {
            // Linear search by name over the dictionary; with duplicate names, whichever match
            // enumeration yields first is used.
            var dataDef = dataDefinitions.Where(x => x.Value.Name == dataDefName).FirstOrDefault().Value;
            try
            {
                // Writes always go to the user object, whatever ObjectId the definition was
                // requested for.
                if (dataDef != null && dataDef.Settable)
                {
                    switch (dataDef.ObjectType.ToLower()) // ToLower to make it case insensitive
                    {
                        case "bool":
                            simconnect.SetDataOnSimObject((DEFINITIONS)dataDef.Id, SimConnect.SIMCONNECT_OBJECT_ID_USER, 0, Convert.ToBoolean(value));
                            break;
                        case "float":
                            // Converted through double, then narrowed to float, so a double such
                            // as 0.1 loses precision.
                            simconnect.SetDataOnSimObject((DEFINITIONS)dataDef.Id, SimConnect.SIMCONNECT_OBJECT_ID_USER, 0, (float)Convert.ToDouble(value));
                            break;
                        case "int":
                            // Accepts int.MinValue to uint.MaxValue. Values above int.MaxValue wrap,
                            // so 4294967295 is written as -1.
                            simconnect.SetDataOnSimObject((DEFINITIONS)dataDef.Id, SimConnect.SIMCONNECT_OBJECT_ID_USER, 0, (int)Convert.ToInt64(value));
                            break;
                        case "string":
                            simconnect.SetDataOnSimObject((DEFINITIONS)dataDef.Id, SimConnect.SIMCONNECT_OBJECT_ID_USER, 0, new StringStruct { value = Convert.ToString(value) });
                            break;
                        default:
                            // Unlike the int case, Convert.ToInt32 throws for values outside int
                            // range; the exception is caught and logged.
                            simconnect.SetDataOnSimObject((DEFINITIONS)dataDef.Id, SimConnect.SIMCONNECT_OBJECT_ID_USER, 0, Convert.ToInt32(value));
                            break; // unknown default
                    }                    
                }
                else
                {
                    SkScLogger.Log("SetDataOnSimObject DataDefinition not found or not settable: " + dataDefName, "INFO");
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "SetDataOnSimObject exception: " + dataDef.Name, "ERROR");                
            }
        }

        public uint AddSystemStateRequest(string stateDef)
        {
            try
            {
                // Returns the new request id, starting at 1; 0 means no session or a failed
                // request. The reply reaches simconnect_OnRecvSystemState, which only logs it.
                if (simconnect != null)
                {
                    _SYSSTATE_Count++;
                    var systemStateId = _SYSSTATE_Count;
                    simconnect.RequestSystemState((SYSSTATES)systemStateId, stateDef);
                    SkScLogger.Log("AddSystemStateDefinition: " + stateDef, "INFO");
                    return systemStateId;
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "AddSystemStateDefinition exception: " + stateDef, "ERROR");
            }
            return 0;
        }

        public void AddEventDefinition(EventDefinition eventDef,NOTIFICATION_GROUPS group = NOTIFICATION_GROUPS.GROUP0)
        {
            try
            {
                if (simconnect != null)
                {
                    // Shares _EVENTS_Count with AddSystemEventDefinition, so ids stay unique
                    // across both kinds in eventDefinitions. The Frame subscription made during
                    // setup takes id 1, so the first event added here gets 2.
                    _EVENTS_Count++;
                    var eventId = _EVENTS_Count;
                    eventDef.Id = eventId;
                    simconnect.MapClientEventToSimEvent((EVENTS)eventId, eventDef.Name);
                    // Added as non-maskable (false), so the event is still passed on to
                    // lower-priority groups after this client sees it.
                    simconnect.AddClientEventToNotificationGroup(group, (EVENTS)eventId, false);
                    // The group's priority is set again on every call, with the same value for the
                    // same group: GROUP10 highest, GROUP5 default, GROUP1 lowest, any other
                    // standard.
                    switch (group)
                    {
                        case NOTIFICATION_GROUPS.GROUP10:
                            simconnect.SetNotificationGroupPriority(group, SimConnect.SIMCONNECT_GROUP_PRIORITY_HIGHEST);                        
                            break;
                        case NOTIFICATION_GROUPS.GROUP5:
                            simconnect.SetNotificationGroupPriority(group, SimConnect.SIMCONNECT_GROUP_PRIORITY_DEFAULT);
                            break;
                        case NOTIFICATION_GROUPS.GROUP1:
                            simconnect.SetNotificationGroupPriority(group, SimConnect.SIMCONNECT_GROUP_PRIORITY_LOWEST);
                            break;
                        default:
                            simconnect.SetNotificationGroupPriority(group, SimConnect.SIMCONNECT_GROUP_PRIORITY_STANDARD);
                            break;
                    }
                    
                    eventDefinitions.TryAdd(eventDef.Id, eventDef);
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "AddEventDefinition exception: " + eventDef.Name, "ERROR");
            }
        }

        public void AddSystemEventDefinition(EventDefinition eventDef)
        {
            try
            {
                if (simconnect != null)
                {
                    _EVENTS_Count++;
                    var eventId = _EVENTS_Count;
                    eventDef.Id = eventId;
                    // Subscribes to a simulator system event by name, such as Frame during setup;
                    // no notification group is used.
                    simconnect.SubscribeToSystemEvent((EVENTS)eventId, eventDef.Name);
                    eventDefinitions.TryAdd(eventDef.Id, eventDef);
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "AddSystemEventDefinition exception: " + eventDef.Name, "ERROR");
            }
        }

        public void TransmitClientEvent(string eventDefName, object value = null)
        {            
            // If no definition has that name, eventDef is null, and the exception that follows is
            // caught and logged.
            var eventDef = eventDefinitions.Where(x => x.Value.Name == eventDefName).FirstOrDefault().Value;
            try
            {
                // Needs IsConnected rather than just a session, so nothing is sent until a Frame
                // event has set a frame rate.
                if (IsConnected)
                {
                    // Convert.ToInt32 gives 0 for a null value, and the unchecked cast to uint
                    // wraps negatives, so -1 is sent as 4294967295. GROUPID_IS_PRIORITY makes
                    // SimConnect read the group argument as a priority.
                    simconnect.TransmitClientEvent(SimConnect.SIMCONNECT_OBJECT_ID_USER, (EVENTS)eventDef.Id, (uint)Convert.ToInt32(value), NOTIFICATION_GROUPS.GROUP0, SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "TransmitClientEvent exception: " + eventDefName, "ERROR");                
            }
        }

        #endregion

        #region Simconnect private methods

        private void initDataRequest()
        {
            
            try
            {
                /// listen to connect and quit msgs
                simconnect.OnRecvOpen += new SimConnect.RecvOpenEventHandler(simconnect_OnRecvOpen);
                simconnect.OnRecvQuit += new SimConnect.RecvQuitEventHandler(simconnect_OnRecvQuit);

                ///// listen to exceptions
                simconnect.OnRecvException += new SimConnect.RecvExceptionEventHandler(simconnect_OnRecvException);

                simconnect.OnRecvSimobjectDataBytype += new SimConnect.RecvSimobjectDataBytypeEventHandler(simconnect_OnRecvSimobjectDataBytype);
                simconnect.OnRecvSimobjectData += new SimConnect.RecvSimobjectDataEventHandler(simconnect_OnRecvSimobjectData);
                simconnect.OnRecvEvent += new SimConnect.RecvEventEventHandler(simconnect_OnRecvEvent);
                simconnect.OnRecvSystemState += new SimConnect.RecvSystemStateEventHandler(simconnect_OnRecvSystemState);
                simconnect.OnRecvClientData += new SimConnect.RecvClientDataEventHandler(simconnect_OnRecvClientData);
                simconnect.OnRecvEventFilename += new SimConnect.RecvEventFilenameEventHandler(simconnect_OnRecvEventFilename);
                simconnect.OnRecvEventFrame += new SimConnect.RecvEventFrameEventHandler(simconnect_OnRecvEventFrame);
                AddSystemEventDefinition(new EventDefinition { Name = "Frame" });
                SkScLogger.Log("SkyConnector initDataRequest", "INFO");
                // Raised with null sender and arguments once the session is set up and the
                // dictionaries are empty, so subscribers registering here get fresh ids.
                OnSimConnect(null, null);
            }
            catch (COMException ex)
            {
                SkScLogger.LogException(ex, "initDataRequest exception", "ERROR");                
            }
        }

        private void StartSimConnectThread()
        {
            SkScLogger.Log("SkyConnector StartSimConnectThread", "INFO");
            // The first attempt comes before the loop; if it fails, simconnect stays null and the
            // loop keeps retrying.
            openConnection();
            Thread.Sleep(1000); // age for msfs to load
            while (!simconnectQuit)
            {
                try
                {
                    if (simconnect != null)
                    {
                        // Dispatches any pending messages to the handlers on this thread, so every
                        // public event is raised on this background thread.
                        simconnect.ReceiveMessage();                        
                    }
                    else
                    {
                        openConnection();
                        // With the 10 ms sleep below, retries come roughly every 110 ms while the
                        // simulator is unreachable.
                        Thread.Sleep(100);
                    }
                }
                catch
                {
                    try
                    {
                        // Any exception from the pump is treated as a lost session: the object is
                        // thrown away, subscribers are told, and a fresh connection is tried at
                        // once.
                        simconnect.Dispose();
                        simconnect = null;
                    }
                    catch
                    {
                        // Do nothing
                    }
                    OnSimDisconnect(null, null);
                    openConnection();
                    Thread.Sleep(100);
                }
                // Caps the loop at about 100 passes a second whether or not there were messages.
                Thread.Sleep(10);
            }
            closeConnection();
            SkScLogger.Log("SkyConnector StartSimConnectThread exit", "INFO");
        }

        private void simconnect_OnRecvOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {
            SkScLogger.Log("SkyConnector connected to the simulator", "INFO");
            // Do nothing
        }

        private void simconnect_OnRecvQuit(SimConnect sender, SIMCONNECT_RECV data)
        {
            SkScLogger.Log("SkyConnector RecvQuit from the simulator", "INFO");
            try
            {
                // Dropping the session here makes the loop's next pass take the openConnection
                // branch, so a restarted simulator is picked up.
                simconnect.Dispose();
                simconnect = null;
            }
            catch (COMException)
            {
                // Do nothing
            }
            OnSimDisconnect(null, null);
        }

        private void simconnect_OnRecvException(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
        {
            // Only the exception code is logged; the request that caused it is not looked up.
            SkScLogger.Log("SkyConnector OnRecvException: " + data.dwException, "INFO");
            // Do nothing
        }

        private void simconnect_OnRecvSimobjectDataBytype(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA_BYTYPE data)
        {
            try
            {
                // The request id is cast but not acted on; by-type replies are not forwarded.
                DATA_REQUESTS request = (DATA_REQUESTS)data.dwRequestID;
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "simconnect_OnRecvSimobjectDataBytype exception", "ERROR");                
            }
            
        }

        //Recieve the general flight data
        private void simconnect_OnRecvSimobjectData(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data)
        {
            try
            {
                // dwRequestID equals the definition id set in AddDataDefinition. dwData holds
                // objects of the type chosen in RegisterDataDefineStruct and is stored before
                // subscribers are told.
                if (dataDefinitions.ContainsKey(data.dwRequestID))
                {
                    var dataDef = dataDefinitions[data.dwRequestID];
                    dataDef.Values = data.dwData;
                    OnRecvSimobjectData(sender, data);
                }
                else
                {
                    SkScLogger.Log("simconnect_OnRecvSimobjectData Unknown request ID: " + data.dwRequestID, "INFO");
                }                
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "simconnect_OnRecvSimobjectData exception", "ERROR");
            }
        }

        //Recieve data after TransmitClientEvent
        private void simconnect_OnRecvEvent(SimConnect sender, SIMCONNECT_RECV_EVENT recEvent)
        {
            try
            {
                // Events are matched by the id from AddEventDefinition or
                // AddSystemEventDefinition; the event's dwData is kept on the definition before
                // forwarding.
                if (eventDefinitions.ContainsKey(recEvent.uEventID))
                {
                    var eventDef = eventDefinitions[recEvent.uEventID];
                    eventDef.dwData = recEvent.dwData;
                    OnRecvEvent(sender, recEvent);
                }
                else
                {
                    SkScLogger.Log("simconnect_OnRecvEvent Unknown event ID: " + recEvent.uEventID, "INFO");
                }
            }
            catch (Exception ex)
            {
                SkScLogger.LogException(ex, "simconnect_OnRecvEvent exception", "ERROR");
            }
        }

        private void simconnect_OnRecvEventFrame(SimConnect sender, SIMCONNECT_RECV_EVENT_FRAME data)
        {
            // Each sample is truncated before summing, and the average covers every frame since
            // construction. Example: 59.9 then 60.4 add 59 and 60, giving 119 / 2 = 59.
            _frameRateSum = _frameRateSum + (uint)data.fFrameRate;
            _frameRateSamples++;
            averageFrames = (int)(_frameRateSum / _frameRateSamples);
        }

        private void simconnect_OnRecvClientData(SimConnect sender, SIMCONNECT_RECV_CLIENT_DATA data)
        {
            // Client data is only logged; no client data area is set up here.
            SkScLogger.Log("simconnect_OnRecvClientData " + data.dwFlags + " " + data.dwData, "INFO");
        }


        //Get System state info
        private void simconnect_OnRecvSystemState(SimConnect sender, SIMCONNECT_RECV_SYSTEM_STATE data)
        {            
            SkScLogger.Log("simconnect_OnRecvSystemState " + data.dwID + " - " + data.dwInteger + " - " + data.dwRequestID + " - " + data.fFloat + " - " + data.szString, "INFO");
        }

        private void simconnect_OnRecvEventFilename(SimConnect sender, SIMCONNECT_RECV_EVENT_FILENAME data)
        {
            // Passed straight on to the public event with the sender and data untouched.
            OnRecvFilename(sender, data);            
        }
        /// <summary>
        /// These four call straight into the session with no connection check or catch, so callers
        /// must use them only while connected.
        /// </summary>
        public void FlightPlanLoad(string plnName)
        {
            simconnect.FlightPlanLoad(plnName);
        }
        public void FlightPlanClear()
        {
            simconnect.FlightPlanLoad("");
        }
        public void FlightLoad(string fltName)
        {
            simconnect.FlightLoad(fltName);
        }
        public void FlightClear() 
        {
            simconnect.FlightLoad("");
        }

        public void openConnection()
        {
            // Does nothing if a session already exists, so the loop and outside callers can call
            // it at any time.
            if (simconnect == null)
            {
                try
                {
                    // A new session has no definitions, so the old ids are dropped and numbering
                    // restarts at 1 before setup registers Frame.
                    dataDefinitions.Clear();
                    eventDefinitions.Clear();
                    _DEFINITIONS_Count = 0;
                    _EVENTS_Count = 0;
                    // The constructor throws COMException when the simulator is not reachable;
                    // simconnect then stays null below, and the loop retries.
                    simconnect = new SimConnect("SkyConnector", Handle, WM_USER_SIMCONNECT, null, 0);

                    SkScLogger.Log("SkyConnector connection opened", "INFO");
                    initDataRequest();

                }
                catch (COMException)
                {
                    SkScLogger.Log("Unable to connect to the simulator", "INFO");
                    simconnect = null;
                }
            }
        }

        public void closeConnection()
        {
            if (simconnect != null)
            {
                // Dispose serves the same purpose as SimConnect_Close()
                try
                {
                    // Setting the quit flag here also stops the loop on its next pass if this is
                    // called from outside that thread.
                    simconnectQuit = true;
                    simconnect.Dispose();
                    simconnect = null;
                    SkScLogger.Log("SkyConnector connection closed", "INFO");
                }
                catch (COMException ex)
                {
                    SkScLogger.LogException(ex, "Unable to disconnect to the simulator", "ERROR");                    
                }
            }
        }
        #endregion
    }
}
