/*
 * Connects the flight simulator link to a registry of named functions that clients read and drive.
 * AddFunction gives each function an id in skyFunctions and, unless it is fake, hands its data and
 * event definitions to the SkyConnector. registerAllFunctions runs on every connect, and a
 * disconnect clears the registry and the sessions. Incoming samples stamp lastDataReceived, which
 * IsConnected depends on, notify subscribers for each function, and keep the flight timers, the
 * demo limit and the flight plan state in step. FunctionCall, padEvent and keyHookEvent turn names
 * and operations into client events or direct variable writes. File notifications load reference
 * speeds from flight_model.cfg and waypoints from a .pln plan, which are enriched from a
 * navigation database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using Microsoft.FlightSimulator.SimConnect;
using Newtonsoft.Json;
using System.Xml;
using CoordinateSharp;
using System.IO;
using CalroTra;
using CalroTra.Models;
using Microsoft.EntityFrameworkCore;

namespace SkyConnect
{
    public partial class SkyInterface
    {

        /// <summary>
        /// Subscribers receive the whole SkyFunction, with its DataDef, for each function bound to
        /// the simulator variable of an incoming sample. A handler therefore runs once for every
        /// function that shares that variable.
        /// </summary>
        public delegate void RecvFunctionEventHandler( SkyFunction skyFunction );
        public event RecvFunctionEventHandler OnRecvFunctionEventHandler;

        /// <summary>
        /// Subscribers receive the registered event name and the dwData held on its stored
        /// EventDefinition, as read by interface_OnRecvEvent.
        /// </summary>
        public delegate void RecvEventEventHandler(string evenName, uint dwData);
        public event RecvEventEventHandler OnRecvEventEventHandler;

        /// <summary>
        /// Holds the last id handed out by AddFunction. It is 0 only after construction or
        /// ClearSubscriptions, so the next function always gets id 1.
        /// </summary>
        private uint _FUNCTIONS_Count { get; set; }

        /// <summary>
        /// Created in the constructor and never replaced. All registration, event transmission,
        /// variable writes and flight loading go through this one connector.
        /// </summary>
        public SkyConnector skyConnector = null;

        private DateTime tickTime = DateTime.Now;
        /// <summary>
        /// Stamped when the knob button goes down (F22) and read when it comes up (F23) to measure
        /// how long it was held.
        /// </summary>
        public DateTime knobPressedAt = DateTime.Now;
        /// <summary>
        /// Threshold in milliseconds between a short and a long knob press. A hold of exactly 500
        /// ms still counts as short, because the comparison is &lt;=.
        /// </summary>
        public int knobLongPress = 500;
        /// <summary>
        /// Start of the demo window, in the same masked millisecond ticks as
        /// Environment.TickCount64. While it stays -1, the demo limit in the LOCAL TIME branch
        /// never applies.
        /// </summary>
        public long simCount = -1;

        /// <summary>
        /// Start of the current airborne leg. DateTime.MinValue means no leg has started. The field
        /// is static, so all instances share it.
        /// </summary>
        private static DateTime onAirFrom;
        /// <summary>
        /// End of the last airborne leg. DateTime.MinValue means the leg is still open or has not
        /// started, and the time on air is then measured up to now.
        /// </summary>
        private static DateTime onAirTo;

        /// <summary>
        /// Written by both the data handler and the event handler, so either kind of traffic keeps
        /// IsConnected true. The DateTime.MinValue default is the "never received" marker that
        /// elapsedTime tests for.
        /// </summary>
        public DateTime lastDataReceived { get; set; } = DateTime.MinValue;


        /// <summary>
        /// Passes the connector's frame average through unchanged. No value is computed here.
        /// </summary>
        public int averageFrames
        {
            get
            {
                return skyConnector.averageFrames;
            }
        }


        /// <summary>
        /// FunctionCall and TransmitClientEvent check this before sending anything, so commands
        /// made during the first moments of a link, or after 2.5 s of silence, are dropped.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Connected means the connector reports a link and a sample arrived within the
                // last 2500 ms. Before the first sample elapsedTime is -1, so a fresh link reads
                // as disconnected until data flows.
                return skyConnector.IsConnected && elapsedTime >= 0 && elapsedTime < 2500;
            }
        }


        /// <summary>
        /// Milliseconds since the last sample or event. For example, a sample stamped at
        /// 12:00:01.000 and read at 12:00:02.250 gives 1250, which is inside the 2500 ms window of
        /// IsConnected.
        /// </summary>
        public int elapsedTime
        {
            get
            {
                // -1 means no data has been received yet. IsConnected treats any negative value as
                // disconnected.
                if ( lastDataReceived == DateTime.MinValue )
                {
                    return -1;
                }

                // The cast truncates fractional milliseconds, so a sample 1.9996 s old reads as
                // 1999.
                return ( int ) ( DateTime.Now - lastDataReceived ).TotalMilliseconds;
            }
        }
    
    
        /// <summary>
        /// Filled only by load_CFG from the [REFERENCE SPEEDS] section. Keys keep the exact
        /// spelling and case found in the file, so "Cruise_Speed" would not match the
        /// "cruise_speed" lookups.
        /// </summary>
        public Dictionary<String, Double> referenceSpeeds = new Dictionary<String, Double>();
        /// <summary>
        /// Keyed by the id from AddFunction. Lookups by function name scan all values, so the cost
        /// grows with the number of registered functions, which is over a hundred after
        /// registerAllFunctions.
        /// </summary>
        public ConcurrentDictionary<uint, SkyFunction> skyFunctions = new ConcurrentDictionary<uint, SkyFunction>();
        /// <summary>
        /// Replaced by load_PLN and emptied by clear_PLN. Each of these changes also bumps
        /// gps/fpl_has_changed, so clients know to read the list again.
        /// </summary>
        public List<CalroTra.Models.RouteWaypoint> waypoints = new List<CalroTra.Models.RouteWaypoint>();
        /// <summary>
        /// Set from the filename notification whenever the base name is aircraft.cfg, just before
        /// load_CFG runs for that path.
        /// </summary>
        public string lastAircraftFilename { get; set; } = String.Empty;
        /// <summary>
        /// Set from the filename notification for any path ending in .flt with a non-empty base
        /// name. The file itself is not read.
        /// </summary>
        public string lastFLTFilename { get; set; } = String.Empty;
        /// <summary>
        /// Set from the filename notification for a .pln path, just before load_PLN parses it.
        /// </summary>
        public string lastPLNFilename { get; set; } = String.Empty;

        /// <summary>
        /// Raised after every function has been registered again, so subscribers can look functions
        /// up by name at once.
        /// </summary>
        public event EventHandler OnSimConnect;
        /// <summary>
        /// Raised after the function registry and the sessions have been cleared.
        /// </summary>
        public event EventHandler OnSimDisconnect;

        /// <summary>
        /// Base, in masked milliseconds, for sim/total_flight_time. It is reset on every
        /// parking-state sample whose value is 0.
        /// </summary>
        private long tickCount;

        #region Initialization

        /// <summary>
        /// Only the connector is created here. No handler is attached until Start runs.
        /// </summary>
        public SkyInterface()
        {
            skyConnector = new SkyConnector();
        }

        /// <summary>
        /// Handlers are attached before the connector starts, so connect and data callbacks that
        /// fire as soon as it runs already find a listener.
        /// </summary>
        public void Start()
        {
            // Sample data enters through interface_OnRecvSimobjectData, which updates
            // lastDataReceived and the flight state.
            skyConnector.OnRecvSimobjectData += new SimConnect.RecvSimobjectDataEventHandler( interface_OnRecvSimobjectData );
            skyConnector.OnRecvEvent += new SimConnect.RecvEventEventHandler( interface_OnRecvEvent );
            // Filename notifications drive the loading of aircraft.cfg and .pln files.
            skyConnector.OnRecvFilename += new SimConnect.RecvEventFilenameEventHandler( interface_OnRecvEventFilename );

            // The connect and disconnect handlers rebuild and clear the function registry. Callers
            // then see the public OnSimConnect and OnSimDisconnect events raised on top of them.
            skyConnector.OnSimConnect += InterfaceOnSimConnect;
            skyConnector.OnSimDisconnect += InterfaceOnSimDisconnect;

            skyConnector.Start();
        }

        /// <summary>
        /// Only the connector is stopped. The handlers attached in Start stay attached.
        /// </summary>
        public void Stop()
        {
            skyConnector.Stop();
        }

        #endregion


        #region Skyconnector proxy

        /// <summary>
        /// Returns the id chosen by the connector for the system state request.
        /// </summary>
        public uint AddSystemStateRequest( string stateDef )
        {
            return skyConnector.AddSystemStateRequest( stateDef );
        }

        /// <summary>
        /// The local map, the id counter and the connector's subscriptions are cleared together so
        /// ids and simulator definitions stay in step.
        /// </summary>
        public void ClearSubscriptions()
        {
            skyFunctions.Clear();

            // Resetting the counter makes the next AddFunction hand out id 1 again.
            _FUNCTIONS_Count = 0;

            // The connector's definitions are cleared last, after the local map no longer refers
            // to them.
            skyConnector.ClearSubscriptions();
        }


        /// <summary>
        /// Registers a function under the next id. Fake functions are never registered with the
        /// simulator; their value lives only in DataDef.Values. Each non-empty event name is
        /// registered in the given notification group.
        /// </summary>
        public uint AddFunction( SkyFunction skyFunction, NOTIFICATION_GROUPS group = NOTIFICATION_GROUPS.GROUP0 )
        {
            if ( !skyFunction.FakeFunction )
            {
                // The data definition is registered even when a function has no events, which is
                // how read-only indicators get their samples.
                if ( skyFunction.DataDef != null )
                {
                    skyConnector.AddDataDefinition( skyFunction.DataDef );
                }

                // Each of the seven event slots is handled the same way: a non-empty name becomes
                // an EventDefinition in the given group. A function with several events therefore
                // registers several definitions.
                if ( !string.IsNullOrEmpty(skyFunction.EventOn) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventOn
                    }, group);
                }

                // Functions that share an event name register it more than once. For example,
                // navsrc1 and navsrc2 both pass AP_NAV_SELECT_SET, and switches/battery passes
                // TOGGLE_MASTER_BATTERY.
                if ( !string.IsNullOrEmpty(skyFunction.EventOff) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventOff
                    }, group);
                }

                // Up and down events are what padEvent and the knob rotation keys use through
                // FunctionCall.
                if ( !string.IsNullOrEmpty(skyFunction.EventUp) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventUp
                    }, group);
                }

                if ( !string.IsNullOrEmpty(skyFunction.EventDown) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventDown
                    }, group);
                }

                // A toggle event, when present, takes priority over any value comparison in the
                // FunctionCall toggle branch.
                if ( !string.IsNullOrEmpty( skyFunction.EventToggle ) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventToggle
                    }, group);
                }

                // The set event is used both by the "set" operation and by the toggle fallback
                // that sends ValueOn or ValueOff as its data.
                if ( !string.IsNullOrEmpty( skyFunction.EventSet ) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventSet
                    }, group);
                }

                // A sync event takes priority over SyncFrom in the FunctionCall sync branch.
                if ( !string.IsNullOrEmpty(skyFunction.EventSync) )
                {
                    skyConnector.AddEventDefinition( new EventDefinition()
                    {
                        Name = skyFunction.EventSync
                    }, group);
                }

            }

            // The counter also advances for fake functions, so every entry in skyFunctions gets
            // its own id. Ids restart at 1 after ClearSubscriptions, which is why 0 from
            // GetFunctionId can mean "not found".
            _FUNCTIONS_Count++;

            // The id is written onto the function so callers holding the object can find its key
            // without searching.
            skyFunction.Id = _FUNCTIONS_Count;

            // The id was just produced by the counter, so it is never already a key and TryAdd
            // adds the entry.
            skyFunctions.TryAdd( _FUNCTIONS_Count, skyFunction );

            // The same id is now on skyFunction.Id, in skyFunctions, and in the return value.
            return _FUNCTIONS_Count;
        }

        #endregion



        #region InterfaceConnector Event

        /// <summary>
        /// Runs in this order: log, register everything, then tell subscribers.
        /// </summary>
        private void InterfaceOnSimConnect( object sender, EventArgs e )
        {
            SkScLogger.Log( "Connected to the SIM", "INFO" );

            // Everything is registered again on each connect, because a disconnect clears all
            // subscriptions. Ids handed out before a reconnect are not kept.
            registerAllFunctions();

            // Subscribers run only after registration has finished, so they can call GetFunction
            // and FunctionCall straight away.
            if ( OnSimConnect != null )
                OnSimConnect( this, EventArgs.Empty );
        }


        /// <summary>
        /// Runs in this order: log, clear functions, clear and reset sessions, then tell
        /// subscribers.
        /// </summary>
        private void InterfaceOnSimDisconnect( object sender, EventArgs e )
        {
            SkScLogger.Log( "Disconnected from the SIM", "INFO" );

            // Functions are cleared before the sessions are reset, so nothing looks up a function
            // that is about to be removed.
            ClearSubscriptions();

            SkSc_Sessions.ClearAllSessions();

            SkSc_Sessions.ResetAllSessions();

            // Subscribers are told last, after the registry is already empty.
            if ( OnSimDisconnect != null )
                OnSimDisconnect( this, EventArgs.Empty );
        }

        #endregion


        #region Função execute


        /// <summary>
        /// Runs a named operation (on, off, up, down, toggle, set, sync) against a registered
        /// function. The operation name is matched case-insensitively. Unknown operations and
        /// unknown names do nothing, and the call is ignored while IsConnected is false. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public void FunctionCall( string functionName, string operation, object value = null )
        {
            // While IsConnected is false, the call returns at once without logging, so nothing
            // records that a command was dropped.
            if ( IsConnected )
            {

                // A null value prints as nothing in this log line.
                SkScLogger.Log( "FunctionCall " + functionName + " " + operation + " " + value );

                // This is a linear scan by name. If more than one function shares a name, the
                // first in dictionary order wins. With no match, FirstOrDefault returns a default
                // pair whose Value is null, which is handled below.
                var skyFunction = skyFunctions.Where( ( x =>
                {
                    return x.Value.Function == functionName;
                } ) ).FirstOrDefault().Value;

                // The try covers the whole dispatch, so a bad value or a null operation only
                // produces a log entry.
                try
                {
                    if ( skyFunction != null )
                    {
                        // Assigned only in the "set" branch.
                        object valueConverted;

                        // A null operation throws here and is logged by the catch below. For
                        // example, "ON" and "on" take the same branch.
                        switch ( operation.ToLower() )
                        {
                            // For example, autopilot/ap "on" sends AUTOPILOT_ON, while
                            // rudder_trim_pct, which has no EventOn but is Settable, writes its
                            // ValueOn directly.
                            case "on":
                                {
                                    // A dedicated event takes precedence. The value is written
                                    // directly only when no event exists and the variable is
                                    // marked settable.
                                    if ( !string.IsNullOrEmpty( skyFunction.EventOn ) )
                                    {
                                        skyConnector.TransmitClientEvent( skyFunction.EventOn );
                                    }
                                    else if ( skyFunction.DataDef != null && skyFunction.DataDef.Settable )
                                    {
                                        skyConnector.SetDataOnSimObject( skyFunction.DataDef.Name, skyFunction.ValueOn );
                                    }
                                }
                                break;
                            // This mirrors "on" but uses EventOff and ValueOff. A function with
                            // neither an off event nor a settable variable ignores "off".
                            case "off":
                                {
                                    if ( !string.IsNullOrEmpty( skyFunction.EventOff ) )
                                    {
                                        skyConnector.TransmitClientEvent( skyFunction.EventOff );
                                    }
                                    else if ( skyFunction.DataDef != null && skyFunction.DataDef.Settable )
                                    {
                                        skyConnector.SetDataOnSimObject( skyFunction.DataDef.Name, skyFunction.ValueOff );
                                    }
                                }
                                break;
                            // Up has no fallback. Without EventUp the call does nothing, for
                            // example for read-only indicators.
                            case "up":
                                {
                                    if ( !string.IsNullOrEmpty( skyFunction.EventUp ) )
                                    {
                                        skyConnector.TransmitClientEvent( skyFunction.EventUp );
                                    }
                                }
                                break;
                            // Down has no fallback either. padEvent and the counterclockwise knob
                            // key rely on EventDown being set.
                            case "down":
                                {
                                    if ( !string.IsNullOrEmpty( skyFunction.EventDown ) )
                                    {
                                        skyConnector.TransmitClientEvent( skyFunction.EventDown );
                                    }
                                }
                                break;
                            // The order of choice is toggle event, then direct write when
                            // Settable, then the set event with ValueOn or ValueOff. A function
                            // with none of these ignores "toggle".
                            case "toggle":
                                {
                                    if ( !string.IsNullOrEmpty( skyFunction.EventToggle ) )
                                    {
                                        skyConnector.TransmitClientEvent( skyFunction.EventToggle );
                                    }
                                    else if ( skyFunction.DataDef != null && skyFunction.DataDef.Settable )
                                    {

                                        // With no toggle event, the current value is compared as
                                        // text with ValueOn. For example, ValueOn 1 and current
                                        // value 1 writes ValueOff; any other current value writes
                                        // ValueOn.
                                        if ( skyFunction.DataDef.Values[0].ToString() == Convert.ToString( skyFunction.ValueOn ) )
                                        {
                                            // turn off
                                            skyConnector.SetDataOnSimObject( skyFunction.DataDef.Name, skyFunction.ValueOff );
                                        }
                                        else
                                        {
                                            // turn on
                                            skyConnector.SetDataOnSimObject( skyFunction.DataDef.Name, skyFunction.ValueOn );
                                        }

                                    }
                                    else if ( !string.IsNullOrEmpty( skyFunction.EventSet ) )
                                    {
                                        // This is the same text comparison as above, sent through
                                        // the set event with the target value as its data.
                                        if ( skyFunction.DataDef.Values[0].ToString() == Convert.ToString( skyFunction.ValueOn ) )
                                        {
                                            // turn off
                                            skyConnector.TransmitClientEvent( skyFunction.EventSet, skyFunction.ValueOff );
                                        }
                                        else
                                        {
                                            // turn on
                                            skyConnector.TransmitClientEvent( skyFunction.EventSet, skyFunction.ValueOn );
                                        }
                                    }
                                }
                                break;
                            case "set":
                                {
                                    // Numeric data types are converted to double before sending,
                                    // so "120" becomes 120.0. String and other types are sent as
                                    // given.
                                    if ( skyFunction.DataDef.DataType == SIMCONNECT_DATATYPE.INT32 || skyFunction.DataDef.DataType == SIMCONNECT_DATATYPE.INT64 ||
                                        skyFunction.DataDef.DataType == SIMCONNECT_DATATYPE.FLOAT32 || skyFunction.DataDef.DataType == SIMCONNECT_DATATYPE.FLOAT64 )
                                    {
                                        // For example, a set of "120" on controls/throttle becomes
                                        // 120.0 and is sent with THROTTLE_SET.
                                        valueConverted = Convert.ToDouble( value );
                                    }
                                    else
                                    {
                                        // String-typed functions and those with no DataType keep
                                        // the value exactly as the caller passed it.
                                        valueConverted = value;
                                    }

                                    // PRIORITARIO TRANSMITIR O EVENTO
                                    if ( !string.IsNullOrEmpty( skyFunction.EventSet ) )
                                    {
                                        // The set event is preferred over writing the variable
                                        // directly.
                                        skyConnector.TransmitClientEvent( skyFunction.EventSet, valueConverted );
                                    }
                                    else if ( skyFunction.DataDef != null && skyFunction.DataDef.Settable )
                                    {
                                        // This is reached only when there is no set event and the
                                        // variable is marked Settable, for example rudder_trim_pct
                                        // or aileron_trim_pct.
                                        skyConnector.SetDataOnSimObject( skyFunction.DataDef.Name, valueConverted );
                                    }
                                }
                                break;
                            // The order of choice is the sync event, then a copy from SyncFrom.
                            // For example, indicators/baro sends BAROMETRIC, and
                            // autopilot/altitude_selected copies indicators/altitude.
                            case "sync":
                                {
                                    if ( !string.IsNullOrEmpty( skyFunction.EventSync ) )
                                    {
                                        // The sync event is sent with no value argument.
                                        skyConnector.TransmitClientEvent( skyFunction.EventSync );
                                    }
                                    else if ( !string.IsNullOrEmpty( skyFunction.SyncFrom ) )
                                    {
                                        // Sync without its own event copies another function's
                                        // current value into this one. For example,
                                        // autopilot/heading_selected sync reads
                                        // indicators/heading_mag and sets the heading bug to it.
                                        var syncValue = GetFunctionValue( skyFunction.SyncFrom );

                                        // This recursion is a single level, because the "set"
                                        // branch never calls FunctionCall again.
                                        FunctionCall( functionName, "set", syncValue );
                                    }

                                }
                                break;
                        }
                    }
                    else
                    {
                        // An unknown name is logged here, unlike the silent return when
                        // disconnected.
                        SkScLogger.Log( "FunctionCall skyFunction not found: " + functionName );
                    }

                }
                catch ( Exception e )
                {
                    // Exceptions from any branch, including the recursive "set" made by sync, end
                    // up here and are not rethrown.
                    SkScLogger.LogException( e, "FunctionCall exception: " + functionName );
                }


            }

        }

        /// <summary>
        /// Returns null when no function has this name.
        /// </summary>
        public SkyFunction GetFunction( string functionName )
        {
            // This is the same linear scan by name as FunctionCall. The default pair from
            // FirstOrDefault has a null Value, which becomes the null result.
            return skyFunctions.Where( ( x =>
            {
                return x.Value.Function == functionName;
            } ) ).FirstOrDefault().Value;

        }

        /// <summary>
        /// Returns 0 when not found, a value no registered function can have because ids start at
        /// 1.
        /// </summary>
        public uint GetFunctionId( string functionName )
        {
            // A name match returns the id that AddFunction wrote onto the function, which equals
            // its key in skyFunctions.
            var function = skyFunctions.Where(( x =>
            {
                return x.Value.Function == functionName;
            })).FirstOrDefault().Value;

            return function == null ? 0 : function.Id;
        }

        /// <summary>
        /// Sync reads its source value through this method, so the source comes back as the text
        /// from DataDef.DataValue and not as a number.
        /// </summary>
        public string GetFunctionValue( string functionName )
        {
            var function = skyFunctions.Where( ( x =>
            {
                return x.Value.Function == functionName;
            } ) ).FirstOrDefault().Value;

            // Returns an empty string for an unknown name.
            return function == null ? "" : function.DataDef.DataValue;
        }

        /// <summary>
        /// Each overload replaces Values with a one-element array holding the given value and does
        /// nothing for an unknown name. The stored type follows the overload chosen;
        /// increaseFunction and MarkFPLasChanged later unbox Values[0] as int, so counters must be
        /// set through the int overload.
        /// </summary>
        public void setFunctionValue( string functionName, int value )
        {
            // The int overload is the one counters and resets use. increaseFunction and
            // MarkFPLasChanged can unbox only what this overload stores.
            var function = GetFunction( functionName );

            if ( function != null )
            {
                function.DataDef.Values = new object[1]
                {
                    value
                };
            }
        }

        /// <summary>
        /// Arguments of type long resolve to this float overload, because long converts implicitly
        /// to both float and double and float is the better conversion. sim/total_flight_time is
        /// therefore stored as float.
        /// </summary>
        public void setFunctionValue( string functionName, float value )
        {
            var function = GetFunction( functionName );

            if ( function != null )
            {
                function.DataDef.Values = new object[1]
                {
                    value
                };
            }
        }


        /// <summary>
        /// load_CFG publishes reference speeds through this overload, and time_on_air is written
        /// here from TimeSpan.TotalSeconds.
        /// </summary>
        public void setFunctionValue( string functionName, double value )
        {
            var function = GetFunction( functionName );

            if ( function != null )
            {
                function.DataDef.Values = new object[1]
                {
                    value
                };
            }
        }

        /// <summary>
        /// Used for the knob session id and active function name, which keyHookEvent later reads
        /// back through DataValue.
        /// </summary>
        public void setFunctionValue( string functionName, string value )
        {
            var function = GetFunction( functionName );

            if ( function != null )
            {
                function.DataDef.Values = new object[1]
                {
                    value
                };
            }
        }

        #endregion



        #region Sim comands


        /// <summary>
        /// No group is passed here, so the connector chooses how the event is grouped.
        /// </summary>
        public void AddEventDefinition( EventDefinition eventDef )
        {
            skyConnector.AddEventDefinition( eventDef );
        }

        /// <summary>
        /// The system events registered in registerMainEvents go through this path.
        /// </summary>
        public void AddSystemEventDefinition( EventDefinition eventDef )
        {
            skyConnector.AddSystemEventDefinition( eventDef );
        }

        // Comandos de mensagem
        public void TransmitClientEvent( string eventDefName, dynamic value )
        {
            // As with FunctionCall, the event is silently dropped while IsConnected is false. The
            // dynamic value is passed to the connector as it is.
            if ( IsConnected )
            {
                skyConnector.TransmitClientEvent( eventDefName, value );
            }
        }

        #endregion


        #region SimConnect events

        /// <summary>
        /// This runs for every subscribed sample. The receive time is recorded first, so even a
        /// sample that later throws keeps IsConnected alive.
        /// </summary>
        private void interface_OnRecvSimobjectData( SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data )
        {
            // The stamp comes before the request id check, so even a sample with an unknown id
            // counts as link activity.
            lastDataReceived = DateTime.Now;

            try
            {

                // Unregistered request ids are logged and dropped.
                if ( skyConnector.dataDefinitions.ContainsKey( data.dwRequestID ) )
                {
                    // A sample carries exactly one definition, so at most one of the name checks
                    // below matches it.
                    DataDefinition dataDef = skyConnector.dataDefinitions[data.dwRequestID];

                    // Every function bound to the same simulator variable is notified. For
                    // example, systems/battery and switches/battery share ELECTRICAL MASTER
                    // BATTERY, and autopilot/navsrc1 and navsrc2 share AUTOPILOT NAV SELECTED.
                    var callbacksFilter = skyFunctions.Values.Where( ( f =>
                    {
                        // Functions are matched by variable name and not by request id. This is
                        // what lets two functions bound to the same variable both be notified.
                        return f.DataDef != null && f.DataDef.Name == dataDef.Name ;
                    } ) ).ToList();

                    // The handler iterates over a copy, so a handler may change skyFunctions
                    // without breaking this loop.
                    foreach ( SkyFunction skyFunction in callbacksFilter.ToList() )
                    {
                        // The event is tested on each pass, so a handler that unsubscribes during
                        // the loop stops the remaining calls.
                        if ( OnRecvFunctionEventHandler != null )
                            OnRecvFunctionEventHandler( skyFunction );
                    }

                    // Leaving the parking state (value 0) restarts the total flight time base and
                    // the on-air timer. Any non-zero value clears the loaded flight plan.
                    if ( dataDef.Name == "PLANE IN PARKING STATE" && !string.IsNullOrEmpty( dataDef.DataValue ) )
                    {
                        // The value is parsed from DataValue text. A non-integer text throws and
                        // is logged by the outer catch.
                        if ( Convert.ToInt32( dataDef.DataValue ) == 0 )
                        {
                            // Está voando!!
                            tickCount = ( Environment.TickCount64 & long.MaxValue );

                            // If the last known state is on ground, the on-air start stays unset
                            // until SIM ON GROUND reports 0. If the state is airborne or still
                            // unknown (-1), timing starts now.
                            if (onground_any > 0)
                            {
                                // Both ends are cleared, so the leg timer waits for the next SIM
                                // ON GROUND change to 0 before it starts.
                                onAirFrom = DateTime.MinValue;
                                onAirTo = DateTime.MinValue;
                            }
                            else
                            {
                                // With the state airborne or unknown, the leg is taken to begin at
                                // this parking-state sample.
                                onAirFrom = DateTime.Now;
                                onAirTo = DateTime.MinValue;
                            }

                            // Resets the published on-air seconds. The next LOCAL TIME sample
                            // recomputes them if a start time is set.
                            setFunctionValue( "sim/time_on_air", 0); // RESET TIME ON AIR
                        }
                        else
                        {
                            // Está em algum estado em solo, limpar dados de plano de vôo
                            clear_PLN();
                        }
                    }

                    // When the GPS reports no active flight plan (0), the waypoint list is emptied
                    // and the change counter is bumped.
                    if (dataDef.Name == "GPS IS ACTIVE FLIGHT PLAN" && !string.IsNullOrEmpty(dataDef.DataValue))
                    {
                        // Only the value 0 is acted on. A non-zero sample leaves the waypoint list
                        // as load_PLN built it.
                        if (Convert.ToInt32(dataDef.DataValue) == 0)
                        {
                            clear_PLN();
                        }
                    }


                    // The comparison ignores case because the variable is registered as "Title".
                    if ( dataDef.Name.ToUpper() == "TITLE" )
                    {
                        // The call is made for the thisAircraftFolder getter's side effect of
                        // creating the aircraft folder.
                        aircraftCheckFolders();
                    }



                    // The unbox below requires Values[0] to hold a boxed int, which matches the
                    // INT32 type of sim/sim_on_ground.
                    if ( dataDef.Name == "SIM ON GROUND" && !string.IsNullOrEmpty( dataDef.DataValue ) )
                    {
                        // Only a change in the on-ground state is acted on; repeated samples with
                        // the same value are ignored.
                        if (onground_any != (int) dataDef.Values[0])
                        {
                            // Worked timeline: airborne at 10:00 sets onAirFrom. Touchdown at
                            // 10:40 sets onAirTo, so 2400 s is published. Airborne again at 11:00
                            // finds onAirTo set, so the timer restarts from 11:00.
                            if ((int)dataDef.Values[0] == 0)
                            {
                                // On liftoff the start time is set only if it is empty, so a
                                // bounce does not restart a running timer.
                                if (onAirFrom == DateTime.MinValue ) onAirFrom = DateTime.Now; // START ON AIR TIME
                                // If an end time already exists, the aircraft landed and is now
                                // airborne again. The timer restarts from now instead of adding to
                                // the previous leg.
                                if ( onAirTo !=  DateTime.MinValue ) // Taxing again before END ON AIR TIME
                                {
                                    // Clearing the end reopens the leg, so time_on_air again runs
                                    // up to the current time.
                                    onAirTo = DateTime.MinValue;
                                    onAirFrom = DateTime.Now;
                                }
                            }
                            else
                            {
                                // On touchdown the end is stamped only if a start exists, which
                                // freezes time_on_air at the leg length.
                                if (onAirFrom != DateTime.MinValue) onAirTo = DateTime.Now; // END ON AIR TIME
                            }

                            // The last state is stored in a static field, so it is shared by every
                            // SkyInterface instance and survives reconnects.
                            onground_any = (int) dataDef.Values[0];
                        }
                    }


                    // LOCAL TIME samples drive the periodic clock work below: the demo check,
                    // total flight time and time on air.
                    if (dataDef.Name == "LOCAL TIME")
                    {
                        

                        // The demo limit applies only when versionPro is false and simCount has
                        // been set (not -1). Elapsed seconds since simCount are compared with
                        // daemonTimeout minutes; for example, a timeout of 30 ends the session
                        // after 1800 s.
                        if ( SkScConfig.versionPro == false && simCount >= 0 && ( ( Environment.TickCount64 & long.MaxValue ) - ( simCount ) ) / 1000 > SkScConfig.daemonTimeout * 60 )
                        {
                            // This and the later sleeps run on the thread that delivers samples,
                            // so no other sample is processed until the process exits.
                            System.Threading.Thread.Sleep( 1000 );

                            // The demo time is stamped only if it is not already marked as
                            // sleeping.
                            if (SkScConfig.isDemoSleeping == false )
                            {
                                // StampDemoTime runs only while isDemoSleeping is false.
                                SkScConfig.StampDemoTime();
                            }

                            SkScLogger.Log( "DEMO time expired!" );
                            SkScLogger.Log( "Closing user interfaces..." );

                            // sim_exit is raised through 1..5 with 200 ms gaps, so clients that
                            // poll the value see several changes before the process exits.
                            for ( int killCount = 1; killCount <= 5; killCount++ )
                            {
                                // The int overload is used, so sim_exit holds the ints 1 to 5 in
                                // turn.
                                setFunctionValue( "sim/sim_exit", killCount ); // CLOSE ALL

                                System.Threading.Thread.Sleep( 200 );
                            }

                            SkScLogger.Log( "DEMO terminated!" );

                            // The final pause gives clients time to see sim_exit at 5 before the
                            // exit.
                            System.Threading.Thread.Sleep( 2000 );

                            // The process ends with exit code -898. Nothing after this point runs.
                            Environment.Exit( -898 );
                        }

                        // Seconds since the last parking-state-0 sample. While tickCount is still
                        // 0, the value is seconds since the system tick counter started. For
                        // example, 95,000 ms elapsed gives 95 s, because integer division drops
                        // the remainder.
                        long totalFlightSeconds = (( Environment.TickCount64 & long.MaxValue ) - ( tickCount )) / 1000;

                        // totalFlightSeconds is a long, so the float overload stores it.
                        setFunctionValue( "sim/total_flight_time", totalFlightSeconds );


                        // Time on air is published only once a start exists. An open leg is
                        // measured up to now; for example, a start at 10:00:00 and now at 10:05:30
                        // gives 330 s.
                        if ( onAirFrom > DateTime.MinValue )
                        {
                            // With a closed leg, the published value stays at the leg length. For
                            // example, onAirFrom 10:00 and onAirTo 10:40 gives 2400 s on every
                            // later tick.
                            DateTime valueTo = onAirTo == DateTime.MinValue ? DateTime.Now: onAirTo;
                            setFunctionValue( "sim/time_on_air", valueTo.Subtract( onAirFrom ).TotalSeconds );
                        }
                    }
                }
                else
                {
                    // An id that is not in dataDefinitions is logged, and no subscriber is
                    // notified for it.
                    SkScLogger.Log( "interface_OnRecvSimobjectData Unknown request ID: " + data.dwRequestID );
                }
            }
            catch ( Exception e )
            {
                // Any exception stops the rest of the handling for this sample only, and the next
                // sample is processed normally.
                SkScLogger.LogException( e, "interface_OnRecvSimobjectData exception" );
            }
        }

        /// <summary>
        /// -1 means the on-ground state is not yet known, 0 means airborne, and other values mean
        /// on ground.
        /// </summary>
        static private int onground_any = -1;

        /// <summary>
        /// Forwards only events whose id the connector registered. The name and dwData come from
        /// the stored definition.
        /// </summary>
        private void interface_OnRecvEvent( SimConnect sender, SIMCONNECT_RECV_EVENT recEvent )
        {

            // Events count as link activity just as samples do, so they also keep IsConnected
            // true.
            lastDataReceived = DateTime.Now;

            try
            {
                // Unregistered event ids are logged and not forwarded.
                if ( skyConnector.eventDefinitions.ContainsKey( recEvent.uEventID ) )
                {
                    EventDefinition eventDef = skyConnector.eventDefinitions[recEvent.uEventID];

                    // Every known event is logged before it is forwarded.
                    SkScLogger.Log( "interface_OnRecvEvent eventDefinitions found: " + eventDef.Id + " - " + eventDef.Name + " - " + eventDef.dwData );

                    // Subscribers get the registered name, so they match on the same strings
                    // passed to AddEventDefinition.
                    if ( OnRecvEventEventHandler != null )
                        OnRecvEventEventHandler( eventDef.Name, eventDef.dwData );
                }
                else
                {
                    // Unknown ids are logged and go no further.
                    SkScLogger.Log( "Unknown event ID: " + recEvent.uEventID );
                }

            }
            catch ( Exception e )
            {
                SkScLogger.LogException( e, "interface_OnRecvEvent exception" );
            }
        }


        /// <summary>
        /// The three checks are independent and have no try block, so an exception from load_CFG is
        /// not caught here. load_PLN catches its own exceptions.
        /// </summary>
        private void interface_OnRecvEventFilename( SimConnect sender, SIMCONNECT_RECV_EVENT_FILENAME data )
        {
            SkScLogger.Log( "interface_OnRecvEventFilename " + data.dwID + " - " + data.dwData + " - " + data.dwFlags + " - " + data.szFileName );

            // The file name is matched case-insensitively; only a file named exactly aircraft.cfg
            // triggers a reference speed reload.
            if ( Path.GetFileName(data.szFileName).ToLower() == "aircraft.cfg" )
            {
                // For example, a path ending in AIRCRAFT.CFG matches because the name is
                // lower-cased first.
                SkScLogger.Log( "Aircraft loaded: " + data.szFileName );

                lastAircraftFilename = data.szFileName;

                // load_CFG runs on the notification thread and does file I/O, so the next
                // notification waits until it is done.
                load_CFG( data.szFileName );
            }

            // A non-empty base name is required, so a path ending in just ".pln" is ignored.
            if ( data.szFileName.ToLower().EndsWith( ".pln" ) && !string.IsNullOrEmpty( Path.GetFileNameWithoutExtension( data.szFileName ) ) )
            {
                SkScLogger.Log( "PLN file detected " + data.szFileName );

                lastPLNFilename = data.szFileName;

                // The path is recorded first, so lastPLNFilename is set even if parsing then
                // fails.
                load_PLN( data.szFileName );
            }

            if ( data.szFileName.ToLower().EndsWith( ".flt" ) && !string.IsNullOrEmpty( Path.GetFileNameWithoutExtension( data.szFileName ) ) )
            {
                SkScLogger.Log( "FLT file detected " + data.szFileName );

                // Only the path is recorded, and no loading is done for .flt files.
                lastFLTFilename = data.szFileName;
            }

        }

        #endregion

        /// <summary>
        /// Rebuilds the reference speeds for the loaded aircraft. The previous values are cleared
        /// first so nothing carries over from the previous aircraft. A flight_model.cfg in the
        /// per-aircraft folder written by createCustomFlightModelCFG is preferred over the one
        /// beside aircraft.cfg.
        /// </summary>
        void load_CFG( string filename )
        {
            // Clearing first means that if no flight_model.cfg is found, every vspeeds function
            // stays 0.
            cleanReferenceSpeeds();

            // When thisAircraftFolder is empty, this combines to the bare name "flight_model.cfg",
            // which resolves against the working directory.
            var flightModelFile = Path.Combine( thisAircraftFolder, "flight_model.cfg" );

            // The custom file written by createCustomFlightModelCFG is used when it exists.
            // Otherwise the file beside aircraft.cfg is tried.
            if ( !File.Exists( flightModelFile ) )
            {
                // The fallback path comes from the folder of the aircraft.cfg that was just
                // loaded.
                flightModelFile = Path.Combine( Path.GetDirectoryName( filename ), "flight_model.cfg" );
            }


            // Check flight_model.cfg
            if ( File.Exists( flightModelFile ) )
            {
                // The log shows which of the two locations was used.
                SkScLogger.Log( "Loading flight model from: " + flightModelFile );

                // Read all text
                var linhas = File.ReadAllLines( flightModelFile );

                // Procura pelo capítulo Reference Speeds
                bool readLines = false;

                // The lines are scanned once. readLines switches on at the section header and the
                // loop breaks at the section's end.
                foreach ( var linha in linhas )
                {
                    // A copy is taken so the comment stripping below can change it without
                    // touching the loop variable.
                    var linhaRaw = linha;

                    if ( readLines )
                    {
                        // The section ends at the first blank line or the next "[" header.
                        if ( string.IsNullOrEmpty( linhaRaw.Trim() ) || linhaRaw.StartsWith( '[' ) )
                        {
                            // Lines after the first blank line or header are never read, so a
                            // second [REFERENCE SPEEDS] section would be ignored.
                            break;
                        }

                        // The check is IndexOf > 0, so only a ';' after the first character starts
                        // a trailing comment. For example, "cruise_speed = 150 ; kts" is cut to
                        // "cruise_speed = 150 ".
                        if ( linhaRaw.IndexOf( ";" ) > 0 )
                        {
                            // MODEL_TUD_300/flight_model.cfg says: max_indicated_speed=100000 ; (kts max)
                            // So just be sure that content is clean and free of comments
                            linhaRaw = linhaRaw.Substring( 0, linhaRaw.IndexOf( ";" ) );
                        }

                        // Text after a second '=' is ignored; only content[0] and content[1] are
                        // used.
                        var content = linhaRaw.Split( "=" );

                        // A line with no '=' is skipped without error.
                        if ( content.Length >= 2 )
                        {
                            // Keys and values are trimmed. For example, "  cruise_speed =  150 "
                            // gives key "cruise_speed" and value "150".
                            var key = content[0].Trim();
                            var value = content[1].Trim();

                            // A repeated key keeps the last value. A value that does not parse
                            // throws FormatException, which load_CFG does not catch.
                            referenceSpeeds[key] = Convert.ToDouble( value, System.Globalization.CultureInfo.InvariantCulture );
                        }


                    }

                    // The header is checked after the body handling, so the header line itself is
                    // never parsed as a value.
                    if ( linhaRaw.Trim().ToUpper() == "[REFERENCE SPEEDS]" )
                    {
                        // The header is matched after trimming and upper-casing, so "[Reference
                        // Speeds]" also opens the section.
                        readLines = true;
                    }
                }

                // Agora ajustar os atributos auxiliares de Referências de Velocidade

                double cruise_speed = 0;
                // Both start at 0, so a missing key acts as 0 in the comparison below.
                double vne = 0;

                if ( referenceSpeeds.ContainsKey( "cruise_speed" ) ) cruise_speed = referenceSpeeds["cruise_speed"];
                if ( referenceSpeeds.ContainsKey( "max_indicated_speed" ) ) vne = referenceSpeeds["max_indicated_speed"];

                // VNE is the larger of cruise_speed and max_indicated_speed. For example, a cruise
                // of 150 and a max of 140 publishes 150. It is published only when
                // max_indicated_speed is present.
                double valorVne = vne;
                
                // For example, with cruise_speed 160 and max_indicated_speed 155, valorVne becomes
                // 160. With 140 and 155 it stays 155.
                if (cruise_speed > vne)
                {
                    valorVne = cruise_speed;
                }

                if ( referenceSpeeds.ContainsKey( "max_indicated_speed" ) )
                {
                    // The double overload stores the published VNE.
                    setFunctionValue( "vspeeds/vne", valorVne );
                }

                // Each speed is published only if its key exists. Missing ones keep the 0 set by
                // cleanReferenceSpeeds.
                if ( referenceSpeeds.ContainsKey( "normal_operating_speed" ) )
                {
                    // The remaining four speeds are copied straight from the dictionary, with no
                    // comparison.
                    setFunctionValue( "vspeeds/vno", referenceSpeeds["normal_operating_speed"] );
                }

                if ( referenceSpeeds.ContainsKey( "max_flaps_extended" ) )
                {
                    setFunctionValue( "vspeeds/vfe", referenceSpeeds["max_flaps_extended"] );
                }

                if ( referenceSpeeds.ContainsKey( "flaps_up_stall_speed" ) )
                {
                    setFunctionValue( "vspeeds/vs", referenceSpeeds["flaps_up_stall_speed"] );
                }

                if ( referenceSpeeds.ContainsKey( "full_flaps_stall_speed" ) )
                {
                    setFunctionValue( "vspeeds/vso", referenceSpeeds["full_flaps_stall_speed"] );
                }


                // This message logs after parsing even when the section was empty and nothing was
                // published.
                SkScLogger.Log( "Flight model configuration loaded" );
            }
            else
            {
                // No file was found in either location, and the speeds stay at the zeros set
                // above.
                SkScLogger.Log( "Flight model configuration not found!" );
            }





        }



        /// <summary>
        /// Clears the dictionary and zeros every vspeeds function, so a panel never shows a
        /// previous aircraft's limits.
        /// </summary>
        void cleanReferenceSpeeds()
        {
            // The dictionary is emptied so keys from the previous aircraft cannot survive a file
            // that lacks them.
            referenceSpeeds.Clear();

            // The int overload is used, so each vspeeds value holds an int 0 until load_CFG stores
            // a double.
            setFunctionValue( "vspeeds/vne", 0 );
            setFunctionValue( "vspeeds/vno", 0 );
            setFunctionValue( "vspeeds/vfe", 0 );
            setFunctionValue( "vspeeds/vs", 0 );
            setFunctionValue( "vspeeds/vso", 0 );
        }


        /// <summary>
        /// Parses a .pln flight plan into waypoints. The XML is converted to JSON via Newtonsoft,
        /// where attributes appear with an "@" prefix. The list is cleared before parsing, a
        /// failing waypoint is logged and skipped, and the change counter is bumped even when some
        /// waypoints failed.
        /// </summary>
        void load_PLN( string filename )
        {
            try
            {
                // The path is logged before loading, so a failing file still appears in the log
                // ahead of exception B.
                SkScLogger.Log( "load_PLN " + filename );

                XmlDocument doc = new XmlDocument();
                // A missing or malformed file throws here and is caught as exception B. The
                // previous waypoints and the change counter are then left untouched.
                doc.Load( filename );

                // Newtonsoft keeps element names as JSON property names, which is why the path
                // below uses "SimBase.Document" and "FlightPlan.FlightPlan" as keys.
                string jsonString = JsonConvert.SerializeXmlNode( doc ); // convert to JSON document  
                var plan = JsonConvert.DeserializeObject( jsonString ); // then to JSON object so a PropertyExists method can be written for the object  

                // The list is cleared only after the XML and JSON steps succeed.
                waypoints.Clear();

                // Incremented before each waypoint, so the first waypoint gets id 1.
                int id = 0;

                // The dynamic lookups throw if any of the three keys is missing. That is caught as
                // exception B, after the list has been cleared but before MarkFPLasChanged runs.
                foreach ( var o in ( plan as dynamic )["SimBase.Document"]["FlightPlan.FlightPlan"]["ATCWaypoint"] )
                {
                    try
                    {
                        // The id advances before parsing, so a skipped waypoint leaves a gap. For
                        // example, if the second one fails, the ids are 1 and 3.
                        id++;

                        // ATCWaypointType is read as a child element, while the identifier below
                        // comes from the "@id" attribute.
                        SkScLogger.Log( "load_PLN WayPoint " + id + " " + o.ATCWaypointType );
                        

                        RouteWaypoint waypoint = new RouteWaypoint();

                        waypoint.id = id;
                        // The identifier is later matched against the identifier and Icao columns
                        // in GetWaypointData.
                        waypoint.identifier = o["@id"];

                        // The waypoint type names are mapped to numeric codes. Names not listed
                        // fall to 28, which sends the waypoint to the "OTHER" lookup in
                        // GetWaypointData.
                        switch( (string) o.ATCWaypointType )
                        {
                            // For example, "Airport" gives type 1 and takes the airport branch of
                            // GetWaypointData with its runway and navaid lookups.
                            case "Airport":
                                waypoint.type = 1;
                                break;
                            case "VOR":
                                waypoint.type = 3;
                                break;
                            case "NDB":
                                waypoint.type = 2;
                                break;
                            case "Intersection":
                                waypoint.type = 11;
                                break;
                            // For example, a "User" waypoint gets 28. If a nearby record is found,
                            // GetWaypointData then replaces the type with that record's RowCode.
                            default:
                                waypoint.type = 28;
                                break;
                        }

                        CoordinatePart lat = new CoordinatePart( CoordinateType.Lat );
                        CoordinatePart lon = new CoordinatePart( CoordinateType.Lat );
                        // This stays 0 unless a third field is present.
                        double alt = 0;
                        // WorldPosition is comma separated: latitude, longitude, then altitude.
                        string worldPosition = (string) o.WorldPosition;
                        // For example, a position with three parts gives three fields, one each
                        // for latitude, longitude and altitude.
                        var coords = worldPosition.Split( ',' );

                        // A failed TryParse or a missing field leaves that coordinate at its
                        // default. A missing altitude stays 0.
                        if ( coords.Length >= 1 ) CoordinatePart.TryParse( coords[0], out lat );
                        if ( coords.Length >= 2 ) CoordinatePart.TryParse( coords[1], out lon );
                        // The altitude is parsed with the invariant culture, so a decimal point is
                        // required. A bad value throws and is caught as exception A, which skips
                        // this waypoint.
                        if ( coords.Length >= 3 ) alt = Convert.ToDouble( coords[2], System.Globalization.CultureInfo.InvariantCulture );

                        waypoint.longitude = lon.ToDouble();
                        waypoint.latitude = lat.ToDouble();
                        waypoint.altitude = alt;


                        // The waypoint is enriched from the navigation database before being
                        // added. The lookup may overwrite type, position and via.
                        GetWaypointData( waypoint );

                        // A waypoint is added only after the whole enrichment step has run, and
                        // GetWaypointData catches its own errors.
                        waypoints.Add( waypoint );

                    }
                    catch ( Exception e )
                    {
                        // A failing waypoint is logged and skipped, and the loop goes on with the
                        // next one.
                        SkScLogger.LogException( e, "load_PLN exception A" );
                    }

                }

                // Runs once per successful parse, however many waypoints were added.
                MarkFPLasChanged();

            }
            catch ( Exception e )
            {
                // Failures before the loop, or in reaching the waypoint array, end up here, and
                // the change counter is not bumped.
                SkScLogger.LogException( e, "load_PLN exception B" );
            }
        }


        /// <summary>
        /// Bumps the gps/fpl_has_changed counter. Clients watch for a change in the value rather
        /// than a particular value. The counter must hold an int.
        /// </summary>
        public void MarkFPLasChanged()
        {
            // GetFunction returns null until registerAllFunctions has run, and the line below
            // would then throw.
            var fplHasChanged = GetFunction( "gps/fpl_has_changed" );

            // A new array is assigned instead of changing the element. For example, a counter at 4
            // becomes a fresh array holding 5.
            fplHasChanged.DataDef.Values = new object[1]
            {
                    (int) fplHasChanged.DataDef.Values[0] + 1
            };

        }


        /// <summary>
        /// Empties the waypoint list and signals the change, so clients drop any plan they have
        /// shown.
        /// </summary>
        public void clear_PLN()
        {
            // Waypoints are cleared before the signal, so a client reacting to the counter already
            // sees an empty list.
            waypoints.Clear();

            MarkFPLasChanged();

        }


        /// <summary>
        /// Returns the per-aircraft folder beside the log file, built from the sanitized category
        /// and aircraft names, and creates it if missing. Returns empty when either name is unset.
        /// </summary>
        public string thisAircraftFolder
        {
            // The path is built from the log file's folder, the category name and the aircraft
            // name. For example, a category of "Airplane" gives a folder named after the sanitized
            // aircraft under a sanitized "Airplane" folder.
            get
            {
                string currentAircraftFolder = Path.GetDirectoryName( SkScLogger.log_path );

                // Both names must be non-empty, or no folder is created and an empty string is
                // returned.
                if ( !String.IsNullOrEmpty( staticSkyInterface.currentCategory ) && !String.IsNullOrEmpty( staticSkyInterface.currentAircraft ) )
                {

                    // Each name goes through MakeValidFileName before use.
                    string categoryFolder = Path.Combine( Path.GetDirectoryName( SkScLogger.log_path ), SkScUtils.MakeValidFileName( staticSkyInterface.currentCategory ) );
                    currentAircraftFolder = Path.Combine( categoryFolder, SkScUtils.MakeValidFileName( staticSkyInterface.currentAircraft ) );


                    if ( !Directory.Exists( currentAircraftFolder ) )
                    {
                        // The folder is created as a side effect of reading the property, which
                        // aircraftCheckFolders relies on.
                        Directory.CreateDirectory( currentAircraftFolder );
                    }

                    // Return newly alloc
                    return currentAircraftFolder;
                }

                // An empty result makes the Path.Combine calls in load_CFG and
                // createCustomFlightModelCFG produce a bare file name.
                return String.Empty;
            }
        }


        /// <summary>
        /// Called from the data handler whenever a TITLE sample arrives.
        /// </summary>
        public void aircraftCheckFolders()
        {
            // The value is discarded. Only the getter's side effect of creating the folder
            // matters.
            string dir = thisAircraftFolder;
        }


        /// <summary>
        /// Writes a flight_model.cfg into the aircraft folder that load_CFG prefers on the next
        /// aircraft load. Any existing file there is deleted first.
        /// </summary>
        public void createCustomFlightModelCFG
        (
            int vne = 0,
            int vno = 0,
            int vfe = 0,
            int vs = 0,
            int vso = 0
        )
        {
            // When thisAircraftFolder is empty, this resolves to flight_model.cfg in the working
            // directory.
            string flightModelFile = Path.Combine( thisAircraftFolder, "flight_model.cfg" );

            // The old file is deleted, and then the whole file is rewritten below.
            if ( File.Exists( flightModelFile ) ) File.Delete( flightModelFile );

            List<string> fileContent = new List<string>();

            // The header matches the one load_CFG looks for after trimming and upper-casing.
            fileContent.Add( "[REFERENCE SPEEDS]" );
            // Each line follows the key = value ; comment layout that load_CFG parses. The ';' is
            // stripped before the value is read.
            fileContent.Add( string.Format( "max_indicated_speed = {0} ; Knots - This value goes to VNE", vne ) );
            // For example, vno 129 writes "normal_operating_speed = 129 ; Knots - This value goes
            // to VNO", which load_CFG reads back as 129.
            fileContent.Add( string.Format( "normal_operating_speed = {0} ; Knots - This value goes to VNO", vno ) );
            fileContent.Add( string.Format( "max_flaps_extended = {0} ; Knots - This value goes to VFE", vfe ) );
            fileContent.Add( string.Format( "flaps_up_stall_speed = {0} ; Knots - This value goes to VS", vs ) );
            fileContent.Add( string.Format( "full_flaps_stall_speed = {0} ; Knots - This value goes to VSO", vso ) );

            // Nothing is published here. The values take effect when load_CFG next reads the file,
            // or through updateReferenceSpeeds.
            File.WriteAllLines( flightModelFile, fileContent );

        }


        // updateReferenceSpeeds
        // Updates the reference speed values, the same ones read from 'flight_model.cfg'
        public void updateReferenceSpeeds
        (
            int vne = 0,
            int vno = 0,
            int vfe = 0,
            int vs = 0,
            int vso = 0
        )
        {
            // Uses the int overload and publishes at once. referenceSpeeds and the file are not
            // changed, so the next aircraft load replaces these values.
            setFunctionValue( "vspeeds/vne", vne );
            setFunctionValue( "vspeeds/vno", vno );
            setFunctionValue( "vspeeds/vfe", vfe );
            setFunctionValue( "vspeeds/vs", vs );
            setFunctionValue( "vspeeds/vso", vso );
        }




        // Método estático chamado diretamente para importar os dados que compõe os pontos de controle
        public static void GetWaypointData( RouteWaypoint waypoint )
        {
            // Static and self-contained, so it can be used without a connected interface. Any
            // database error is logged, and the waypoint keeps whatever fields were set before the
            // failure.
            try
            {


                // The branch depends on the type code that load_PLN assigned from the waypoint
                // type name.
                switch ( waypoint.type )
                {
                    // Airport
                    case 1:

                        // Each call opens its own context, which the using block disposes of after
                        // the queries.
                        using ( aviatorContext c = new aviatorContext() )
                        {

                            // The identifier is copied into a local that the query lambdas below
                            // capture.
                            var id = waypoint.identifier;

                            // Apenas em aeroportos eu busco os dados, pois todos irão conter em ILS, APP, VOR, NDB ou WYP, 
                            // Um dado associado com outros dados, um determinado aeroporto possui rnw que está no grupo appt_rwy, eu busco agora todos os registros com este icao
                            dynamic metadata = new System.Dynamic.ExpandoObject();

                            // Only the first airport with a matching ICAO identifier is used. If
                            // none is found, metadata and via stay unset.
                            var airport = c.Airports.Where( a => a.Icao == id ).FirstOrDefault();

                            // With no airport record, the waypoint is added with only the plan's
                            // own data.
                            if ( airport != null )
                            {
                                metadata.airport = airport;
                                // Runways are matched by the airport code, using the same
                                // identifier as the airport lookup.
                                metadata.runways = c.Runways.Where( a => a.Airport == id ).ToArray();
                                // RowCode 4 entries for the airport are used as its ILS list; the
                                // same code marks runway ILS below.
                                metadata.ils = c.EarthNav.Where( a => a.Airport == id && a.RowCode == 4 ).ToArray();

                                // Nearby stations of row codes 3, 12 and 13 use the sum of
                                // latitude and longitude differences in degrees, kept below 1 and
                                // sorted nearest first. For example, an airport at 10,20 and a
                                // station at 10.3,20.4 gives 0.7, which is included.
                                metadata.vordme = c.EarthNav
                                    .FromSqlRaw( "SELECT *, (ABS({0} - latitude) + ABS({1} - longitude)) as distance " +
                                    " FROM earth_nav " +
                                    " where(rowCode = 3 or rowCode = 12 or rowCode = 13) and" +
                                    "(ABS({0} - latitude) + ABS({1} - longitude)) < 1 " +
                                    "ORDER BY ABS({0} - latitude) + ABS({1} - longitude) ASC", airport.Latitude, airport.Longitude ).ToList();

                                // Each runway's two flags are set with two count queries, one per
                                // runway end.
                                foreach ( dynamic runway in metadata.runways )
                                {
                                    // The dynamic element is assigned to a typed Runways variable
                                    // so the flags can be set as typed properties.
                                    Runways aptRnw = runway;

                                    // Sets flags on each runway end saying whether an ILS entry
                                    // names that runway for this airport.
                                    aptRnw.rwyA_hasILS = c.EarthNav.Where( a => a.Airport == aptRnw.Airport && a.RowCode == 4 && a.Runway == aptRnw.RunwayA ).Count() > 0;
                                    aptRnw.rwyB_hasILS = c.EarthNav.Where( a => a.Airport == aptRnw.Airport && a.RowCode == 4 && a.Runway == aptRnw.RunwayB ).Count() > 0;
                                }

                                // The airport name is shown as via, and the metadata object is
                                // attached whole.
                                waypoint.via = metadata.airport.Name;
                                // The ExpandoObject carries airport, runways, ils and vordme, so
                                // clients read them by those member names.
                                waypoint.metadata = metadata;


                            }

                        }

                        break;
                    // VOR
                    case 3:
                    // NDB
                    case 2:
                    // FIXES
                    case 11:

                        // The VOR, NDB and intersection codes share one query.
                        using ( aviatorContext c = new aviatorContext() )
                        {
                            // Uses squared distance in degrees below 0.1, about 0.316 degrees
                            // straight-line. This ensures a navaid or fix is matched only near the plan's
                            // own coordinates when identifiers repeat worldwide.
                            string sqlFix = "SELECT ((latitude - {0})*(latitude - {0})) + ((longitude - {1})*(longitude - {1})) " +
                                "as distance, * FROM earth_nav where identifier = {2} and distance < 0.1 order by distance limit 1";

                            // FromSqlRaw sends the {0}, {1} and {2} placeholders as database
                            // parameters. For example, differences of 0.2 and 0.2 give 0.08, which
                            // passes the limit, while 0.25 and 0.2 give 0.1025, which fails it.
                            waypoint.metadata = c.EarthNav.FromSqlRaw( sqlFix, waypoint.latitude, waypoint.longitude, waypoint.identifier ).FirstOrDefault();
                            // With no match, metadata stays null and via is not set.
                            if ( waypoint.metadata != null )
                            {
                                waypoint.via = waypoint.metadata.Name;
                            }
                        }

                        break;
                    // OTHER
                    default:
                        // Every code not named above, including 28, comes here.
                        using ( aviatorContext c = new aviatorContext() )
                        {
                            // There is no distance limit here; the nearest entry with the
                            // identifier is taken however far away it is.
                            string queryWithoutID = "SELECT ((latitude - {0})*(latitude - {0})) + ((longitude - {1})*(longitude - {1})) " +
                                "as distance, * FROM earth_nav where identifier = {2} order by distance limit 1";
                            
                            // limit 1 with order by distance keeps only the nearest record that
                            // has the identifier.
                            waypoint.metadata = c.EarthNav.FromSqlRaw( queryWithoutID, waypoint.latitude, waypoint.longitude, waypoint.identifier ).FirstOrDefault();
                            if ( waypoint.metadata != null )
                            {
                                // OK
                                waypoint.type = ( int ) ( waypoint.metadata as EarthNav ).RowCode.Value;
                                // The database position replaces the plan's position, so the
                                // waypoint moves to the matched record.
                                waypoint.latitude = ( waypoint.metadata as EarthNav ).Latitude.Value;
                                waypoint.longitude = ( waypoint.metadata as EarthNav ).Longitude.Value;
                                waypoint.via = ( waypoint.metadata as EarthNav ).Name;
                            }
                        }

                        break;
                }


            }
            catch ( Exception e )
            {
                // Errors are logged and not rethrown, so load_PLN goes on and still adds the
                // waypoint.
                SkScLogger.LogException( e, "GetWaypointData exception" );
            }
        }


        #region PLN Handling


        /// <summary>
        /// Load flight plan on simulator
        /// </summary>
        /// <param name="plnName">Filename or blank to clear the flight plan</param>
        public void FlightPlanLoad( string plnName )
        {
            // This goes straight to the connector, with no IsConnected check.
            skyConnector.FlightPlanLoad( plnName );
        }

        /// <summary>
        /// Clear the loaded flight plan on simulator
        /// </summary>
        public void FlightPlanClear()
        {
            // An empty name passed to FlightPlanLoad clears the plan.
            FlightPlanLoad( "" );
        }

        /// <summary>
        /// Load flight data on simulator
        /// </summary>
        /// <param name="fltName">Flight name file</param>
        public void FlightLoad( string fltName )
        {
            // Like FlightPlanLoad, this calls the connector directly without checking IsConnected.
            skyConnector.FlightLoad( fltName );
        }

        /// <summary>
        /// Clear flight data on simulator
        /// </summary>
        public void FlightClear()
        {
            skyConnector.FlightClear();
        }

        #endregion


        /// <summary>
        /// The result is multiplied, not normalized, so an input of 2π returns 360, not 0.
        /// </summary>
        public double ConvertRadiansToDegrees( double radians )
        {
            // Example: 1.5708 rad × 57.2958 = 90.0°.
            return ( 180.0 / System.Math.PI ) * radians;
        }


        /// <summary>
        /// The order matters. Main events come first, and the vspeeds functions must exist before
        /// an aircraft.cfg notification calls load_CFG to write them.
        /// </summary>
        public void registerAllFunctions()
        {
            // System and clock events are registered first, before any function registration.
            registerMainEvents();
            registerAircraftFunctions();
            registerControlsFunctions();
            registerPositionFunctions();
            registerIndicatorsFunctions();
            registerAPFunctions();
            registerRadioFunctions();
            registerLightsFunctions();
            registerSwitchFunctions();
            registerFuelFunctions();
            registerEngineFunctions();
            registerGpsFunctions();
            registerSystemsFunctions();
            registerWindFunctions();
            // The fake reference speed functions exist once this call returns.
            // cleanReferenceSpeeds and load_CFG write to them by name.
            registerFakeRefSpeedsFunctions();

            // Parking state starts at 0, which the data handler reads as "not parked" on its first
            // sample.
            AddFunction( new SkyFunction()
            {
                Category = "aircraft",
                Function = "aircraft/parkingstate",
                DataDef = new DataDefinition()
                {
                    Name = "PLANE IN PARKING STATE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
        }


        /// <summary>
        /// Registers simulator system events and plain client events that are not tied to any
        /// function.
        /// </summary>
        private void registerMainEvents()
        {
            // SYSTEM LISTENERS

            AddSystemEventDefinition( new EventDefinition()
            {
                Name = "FlightLoaded"
            });


            // This system event is registered alongside FlightLoaded. Notifications for it are
            // forwarded by interface_OnRecvEvent.
            AddSystemEventDefinition( new EventDefinition()
            {
                Name = "AircraftLoaded"
            } );


            // Flight plan activation is subscribed to as a system event, and filename
            // notifications still drive load_PLN.
            AddSystemEventDefinition( new EventDefinition()
            {
                Name = "FlightPlanActivated"
            } );


            AddSystemEventDefinition( new EventDefinition()
            {
                Name = "FlightPlanDeactivated"
            } );


            //**** EVENTOS ***

            // CLOCK EVENTS

            AddEventDefinition( new EventDefinition()
            {
                Name = "CLOCK_HOURS_SET"
            } );

            // These clock set events have no function of their own, so they can only be sent
            // through TransmitClientEvent by name.
            AddEventDefinition( new EventDefinition()
            {
                Name = "CLOCK_MINUTES_SET"
            } );
            // END CLOCK EVENTS


            AddEventDefinition( new EventDefinition()
            {
                Name = "PAUSE_TOGGLE"
            } );


            // The pause events are also sent only by name, because no function refers to them.
            AddEventDefinition( new EventDefinition()
            {
                Name = "PAUSE_ON"
            } );

            AddEventDefinition( new EventDefinition()
            {
                Name = "PAUSE_OFF"
            } );


        }


        /// <summary>
        /// Reads aircraft and time variables from the simulator and adds the fake sim, music and
        /// knob values that are kept locally.
        /// </summary>
        private void registerAircraftFunctions()
        {

            // AI Trafic
            AddFunction( new SkyFunction()
            {
                Category = "aircraft",
                Function = "aircraft/aistate",
                DataDef = new DataDefinition()
                {
                    Name = "AI TRAFFIC STATE",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // This function has no events and is not Settable, so every FunctionCall operation
            // does nothing and it is read-only.
            AddFunction( new SkyFunction()
            {
                Category = "aircraft",
                Function = "aircraft/category",
                DataDef = new DataDefinition()
                {
                    Name = "CATEGORY",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // The mixed-case name reaches the data handler unchanged, which is why that check
            // upper-cases it before comparing it with "TITLE".
            AddFunction( new SkyFunction()
            {
                Category = "aircraft",
                Function = "aircraft/title",
                DataDef = new DataDefinition()
                {
                    Name = "Title",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only up and down do anything. They send the hour increase and decrease events.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/zulu_time",
                DataDef = new DataDefinition()
                {
                    Name = "ZULU TIME",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32
                },
                EventUp = "CLOCK_HOURS_INC",
                EventDown = "CLOCK_HOURS_DEC"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Besides giving the local time, each sample of this variable drives the demo check,
            // total_flight_time and time_on_air. The rate of these updates follows the rate at
            // which the samples arrive.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/local_time",
                DataDef = new DataDefinition()
                {
                    Name = "LOCAL TIME",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32
                },
                EventUp = "CLOCK_MINUTES_INC",
                EventDown = "CLOCK_MINUTES_DEC"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Its samples feed the liftoff and touchdown logic that sets onAirFrom and onAirTo.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/sim_on_ground",
                DataDef = new DataDefinition()
                {
                    Name = "SIM ON GROUND",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Fake functions such as this one are filled in locally by the data handler from the
            // LOCAL TIME samples; the simulator never supplies them.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/total_flight_time",
                DataDef = new DataDefinition()
                {
                    Name = "TOTAL FLIGHT TIME",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // It starts as an int 0 but becomes a double once the LOCAL TIME branch writes
            // TotalSeconds.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/time_on_air",
                DataDef = new DataDefinition()
                {
                    Name = "TIME ON AIR",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Raised through 1..5 when the demo limit ends the process, so clients can close.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/sim_exit",
                DataDef = new DataDefinition()
                {
                    Name = "SIM EXIT",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Written only through setMusicStatus, which uses the int overload.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/music_status",
                DataDef = new DataDefinition()
                {
                    Name = "SIM MUSIC STATUS",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Starts at 100, and setMusicVolume later replaces it with an int.
            AddFunction( new SkyFunction()
            {
                Category = "sim",
                Function = "sim/music_volume",
                DataDef = new DataDefinition()
                {
                    Name = "SIM MUSIC VOLUME",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        100
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Holds the name of the function the knob currently drives; keyHookEvent reads it.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/active_function",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB ACTIVE FUNCTION",
                    ObjectType = "fake_string",
                    DataType = SIMCONNECT_DATATYPE.STRING256,
                    Values = new object[1]
                    {
                        ""
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // setActiveFunction writes this before knob/active_function.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/session_id",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB SESSION ID",
                    ObjectType = "fake_string",
                    DataType = SIMCONNECT_DATATYPE.STRING256,
                    Values = new object[1]
                    {
                        ""
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The knob counters are incremented as ints by increaseFunction, so their initial
            // values must stay int.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/knob_count",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB FUNCTION COUNT",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by the F17 key.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/clockwise",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB CLOCKWISE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by the F18 key.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/counterclockwise",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB COUNTERCLOCKWISE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by the F19 key, which calls no function.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/press_clockwise",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB PRESS_CLOCKWISE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by the F20 key, which calls no function.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/press_counterclockwise",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB PRESS_COUNTERCLOCKWISE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by F16, and by F23 when the hold was short.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/press",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB PRESS",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Incremented by F13 and F21, and by F23 after a hold longer than knobLongPress.
            AddFunction( new SkyFunction()
            {
                Category = "knob",
                Function = "knob/press_long",
                DataDef = new DataDefinition()
                {
                    Name = "KNOB PRESS_LONG",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );
        }


        /// <summary>
        /// Registers levers, trims, flaps, gear, spoilers and brakes, each with the events
        /// FunctionCall uses for its operations.
        /// </summary>
        private void registerControlsFunctions()
        {

            // The lever range is 0..16383 in steps of 1, matching the scale used by the set event.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/throttle",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG THROTTLE LEVER POSITION:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                ValueMin = 0,
                ValueMax = 16383,
                ValueStep = 1,
                EventUp = "INCREASE_THROTTLE",
                EventDown = "DECREASE_THROTTLE",
                EventSet = "THROTTLE_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // For example, a "set" with 8192 sends PROP_PITCH_SET with 8192.0. It is not Settable
            // and has no toggle, so "toggle" does nothing.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/prop",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG PROPELLER LEVER POSITION:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                ValueMin = 0,
                ValueMax = 16383,
                ValueStep = 1,
                EventUp = "PROP_PITCH1_INCR",
                EventDown = "PROP_PITCH_DECR",
                EventSet = "PROP_PITCH_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Behaves like controls/prop: up and down step the lever, and "set" converts to double
            // because the type is FLOAT32.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/mixture",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG MIXTURE LEVER POSITION:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                ValueMin = 0,
                ValueMax = 16383,
                ValueStep = 1,
                EventUp = "MIXTURE_INCR",
                EventDown = "MIXTURE_DECR",
                EventSet = "MIXTURE_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // ELEVATOR TRIM
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/elevator_trim",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "ELEVATOR TRIM POSITION",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                },
                EventUp = "ELEV_TRIM_UP",
                EventDown = "ELEV_TRIM_DN",
                EventSet = "ELEV_SET",
                EventSync = "ELEV_CENTER"
            }, NOTIFICATION_GROUPS.GROUP0 );
            // END ELEVATOR TRIM


            // RUDDER TRIM
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/rudder_trim",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "RUDDER TRIM",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventUp = "RUDDER_TRIM_LEFT",
                EventDown = "RUDDER_TRIM_RIGHT",
                EventSet = "RUDDER_SET",
                EventSync = "RUDDER_CENTER"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // With no events and Settable true, "on", "off" and "set" write the variable directly,
            // and "toggle" compares Values[0] with ValueOn.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/rudder_trim_pct",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "RUDDER TRIM PCT",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
            // END RUDDER TRIM


            // AILERON TRIM
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/aileron_trim",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AILERON TRIM",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventUp = "AILERON_TRIM_LEFT",
                EventDown = "AILERON_TRIM_RIGHT",
                EventSet = "AILERON_SET",
                EventSync = "AILERON_CENTER"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // This has the same direct-write behavior as rudder_trim_pct, because it is Settable
            // and has no events.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/aileron_trim_pct",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AILERON TRIM PCT",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
            // END AILERON TRIM


            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/flaps",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "FLAPS HANDLE PERCENT",
                    Units = "Percent over 100",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventUp = "FLAPS_DECR",
                EventDown = "FLAPS_INCR"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // No DataType is set, so the DataDefinition default applies.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/gear",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "GEAR HANDLE POSITION",
                    ObjectType = "int"
                },
                EventUp = "GEAR_UP",
                EventDown = "GEAR_DOWN",
                EventToggle = "GEAR_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off, toggle and set all go through their events. Up, down and sync do nothing
            // because those slots are empty.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/spoilers",
                DataDef = new DataDefinition()
                {
                    Name = "SPOILERS HANDLE POSITION",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                ValueMin = 0,
                ValueMax = 16383,
                ValueStep = 1,
                EventOn = "SPOILERS_ON",
                EventOff = "SPOILERS_OFF",
                EventSet = "SPOILERS_SET",
                EventToggle = "SPOILERS_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only a toggle event is provided, so on, off and set do nothing for this function.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/parking_brake",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "BRAKE PARKING INDICATOR",
                    ObjectType = "int"
                },
                EventToggle = "PARKING_BRAKES"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything. It sends ANTISKID_BRAKES_TOGGLE.
            AddFunction( new SkyFunction()
            {
                Category = "controls",
                Function = "controls/antiskid",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "ANTISKID BRAKES ACTIVE",
                    ObjectType = "int"
                },
                EventToggle = "ANTISKID_BRAKES_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );

        }

        // Registers the longitude / latitude location
        private void registerPositionFunctions()
        {

            // Unlike most functions, a period and interval are set here, while the others use the
            // DataDefinition defaults.
            AddFunction( new SkyFunction()
            {
                Category = "position",
                Function = "position/longitude",
                DataDef = new DataDefinition()
                {
                    Name = "Plane Longitude",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 1
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Latitude uses the same period settings as longitude.
            AddFunction( new SkyFunction()
            {
                Category = "position",
                Function = "position/latitude",
                DataDef = new DataDefinition()
                {
                    Name = "Plane Latitude",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 1
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

        }


        /// <summary>
        /// Registers flight instruments, navigation needles, OBS courses and the gear positions.
        /// Most are read-only.
        /// </summary>
        private void registerIndicatorsFunctions()
        {

            // Read-only, because it has no events and is not Settable.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/pitch",
                DataDef = new DataDefinition()
                {
                    Name = "ATTITUDE INDICATOR PITCH DEGREES",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 1
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/bank",
                DataDef = new DataDefinition()
                {
                    Name = "ATTITUDE INDICATOR BANK DEGREES",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 1
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // This is the true heading. Heading sync copies the magnetic one, registered next.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/heading",
                DataDef = new DataDefinition()
                {
                    Name = "PLANE HEADING DEGREES TRUE",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 1
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read by name through SyncFrom when autopilot/heading_selected is synced.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/heading_mag",
                DataDef = new DataDefinition()
                {
                    Name = "PLANE HEADING DEGREES MAGNETIC",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // This uses an interval of 5, unlike pitch, bank and heading, which use 1.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/airspeed",
                DataDef = new DataDefinition()
                {
                    Name = "AIRSPEED INDICATED",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 5
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/airspeed_true",
                DataDef = new DataDefinition()
                {
                    Name = "AIRSPEED TRUE",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read through SyncFrom when autopilot/altitude_selected is synced.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/altitude",
                DataDef = new DataDefinition()
                {
                    Name = "INDICATED ALTITUDE",
                    Units = "Feet",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Period = SIMCONNECT_PERIOD.VISUAL_FRAME,
                    PeriodInterval = 5
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // No DataType is given, so "set" would use the DataDefinition default type. It has no
            // events, so it is read-only in practice.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/vs",
                DataDef = new DataDefinition()
                {
                    Name = "VERTICAL SPEED",
                    Units = "Feet per minute",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // padEvent controller 4 steps this through KOHLSMAN_INC and KOHLSMAN_DEC.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/baro",
                DataDef = new DataDefinition()
                {
                    Name = "KOHLSMAN SETTING HG",
                    Units = "inHg",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventUp = "KOHLSMAN_INC",
                EventDown = "KOHLSMAN_DEC",
                EventSet = "KOHLSMAN_SET",
                EventSync = "BAROMETRIC"
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gsi",
                DataDef = new DataDefinition()
                {
                    Name = "HSI GSI NEEDLE",
                    Units = "Number",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // A flag with no events, read-only.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gsi_valid",
                DataDef = new DataDefinition()
                {
                    Name = "HSI GSI NEEDLE VALID",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/cdi",
                DataDef = new DataDefinition()
                {
                    Name = "HSI CDI NEEDLE",
                    Units = "Number",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only, matching indicators/gsi_valid.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/cdi_valid",
                DataDef = new DataDefinition()
                {
                    Name = "HSI CDI NEEDLE VALID",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gps_cdi",
                DataDef = new DataDefinition()
                {
                    Name = "GPS CDI",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/nav1_cdi",
                DataDef = new DataDefinition()
                {
                    Name = "NAV CDI:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/nav2_cdi",
                DataDef = new DataDefinition()
                {
                    Name = "NAV CDI:2",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/oat",
                DataDef = new DataDefinition()
                {
                    Name = "TOTAL AIR TEMPERATURE",
                    Units = "Celsius",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gs",
                DataDef = new DataDefinition()
                {
                    Name = "GROUND VELOCITY",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read as INT32. No set path exists, because there is no EventSet and it is not
            // Settable.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/xpdr1",
                DataDef = new DataDefinition()
                {
                    Name = "TRANSPONDER CODE:1",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            //Trem dianteiro
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gear_0",
                DataDef = new DataDefinition()
                {
                    Name = "GEAR ANIMATION POSITION:0",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Trem Esquerdo
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gear_1",
                DataDef = new DataDefinition()
                {
                    Name = "GEAR ANIMATION POSITION:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Trem Direito
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/gear_2",
                DataDef = new DataDefinition()
                {
                    Name = "GEAR ANIMATION POSITION:2",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only. Like the other indicators without a period, it uses the default sampling.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/agl",
                DataDef = new DataDefinition()
                {
                    Name = "PLANE ALT ABOVE GROUND",
                    Units = "Feet",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/ga",
                DataDef = new DataDefinition()
                {
                    Name = "GROUND ALTITUDE",
                    Units = "Feet",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );



            // A local OBS value. keyHookEvent redirects it to obs1 or obs2 depending on the
            // navigation source.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/obs",
                DataDef = new DataDefinition()
                {
                    Name = "OBS",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // "set" prefers VOR1_SET over a direct write. "toggle" has no event, so it falls to
            // the Settable comparison with ValueOn.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/obs1",
                DataDef = new DataDefinition()
                {
                    Name = "NAV OBS:1",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                },
                EventUp = "VOR1_OBI_INC",
                EventDown = "VOR1_OBI_DEC",
                EventSet = "VOR1_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/radial_error1",
                DataDef = new DataDefinition()
                {
                    Name = "NAV RADIAL ERROR:1",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same as obs1 for NAV2, with GPS_OBS_BUTTON added as its sync event.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/obs2",
                DataDef = new DataDefinition()
                {
                    Name = "NAV OBS:2",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                },
                EventUp = "VOR2_OBI_INC",
                EventDown = "VOR2_OBI_DEC",
                EventSet = "VOR2_SET",
                EventSync = "GPS_OBS_BUTTON"
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/radial_error2",
                DataDef = new DataDefinition()
                {
                    Name = "NAV RADIAL ERROR:2",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only. The bearing validity flag is registered next.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/hsi_bearing",
                DataDef = new DataDefinition()
                {
                    Name = "HSI BEARING",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/hsi_bearing_valid",
                DataDef = new DataDefinition()
                {
                    Name = "HSI BEARING VALID",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );



            // Read-only, and not part of the OBS routing in padEvent and keyHookEvent.
            AddFunction( new SkyFunction()
            {
                Category = "indicators",
                Function = "indicators/obs_gps",
                DataDef = new DataDefinition()
                {
                    Name = "GPS WP DESIRED TRACK",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
        }



        /// <summary>
        /// Registers the master battery switch. The same variable is registered again under
        /// systems/battery.
        /// </summary>
        private void registerSwitchFunctions()
        {

            // Only toggle does anything, and it sends TOGGLE_MASTER_BATTERY. This function is not
            // Settable, unlike systems/battery.
            AddFunction( new SkyFunction()
            {
                Category = "switches",
                Function = "switches/battery",
                DataDef = new DataDefinition()
                {
                    Name = "ELECTRICAL MASTER BATTERY",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_MASTER_BATTERY"
            }, NOTIFICATION_GROUPS.GROUP0 );

        }



        /// <summary>
        /// Registers autopilot modes and their selected values. Several of them are driven by
        /// padEvent or by synced values.
        /// </summary>
        private void registerAPFunctions()
        {

            // on, off and toggle each have their own event, while up, down, set and sync do
            // nothing.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/ap",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT MASTER",
                    ObjectType = "int"
                },
                EventOn = "AUTOPILOT_ON",
                EventOff = "AUTOPILOT_OFF",
                EventToggle = "AP_MASTER"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/fd",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT FLIGHT DIRECTOR ACTIVE",
                    ObjectType = "int",
                },
                EventToggle = "TOGGLE_FLIGHT_DIRECTOR"
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/fd_pitch",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT FLIGHT DIRECTOR PITCH",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/fd_bank",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT FLIGHT DIRECTOR BANK",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );



            // on, off and toggle map to the NAV1 hold events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/nav",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT NAV1 LOCK",
                    ObjectType = "int"
                },
                EventOn = "AP_NAV1_HOLD_ON",
                EventOff = "AP_NAV1_HOLD_OFF",
                EventToggle = "AP_NAV1_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // navsrc1 and navsrc2 read the same variable with swapped ValueOn and ValueOff. Toggle
            // through the set event on either one flips the selection between 1 and 2.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/navsrc1",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT NAV SELECTED",
                    ObjectType = "int"
                },
                EventSet = "AP_NAV_SELECT_SET",
                EventSync = "DME1_TOGGLE",
                ValueOn = 1,
                ValueOff = 2
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Worked toggle: with the variable at 2, navsrc2 sees ValueOn 2 and sends
            // AP_NAV_SELECT_SET with 1. navsrc1 with the same value sends 2. padEvent and
            // keyHookEvent read navsrc1's Values[0] for OBS routing.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/navsrc2",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT NAV SELECTED",
                    ObjectType = "int"
                },
                EventSet = "AP_NAV_SELECT_SET",
                EventSync = "DME2_TOGGLE",
                ValueOn = 2,
                ValueOff = 1
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Its Values[0] must be 0 before padEvent or keyHookEvent routes OBS input to obs1 or
            // obs2.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/navgps",
                DataDef = new DataDefinition()
                {
                    Name = "GPS DRIVES NAV1",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_GPS_DRIVES_NAV1"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off and toggle map to the approach hold events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/appr",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT APPROACH HOLD",
                    ObjectType = "int"
                },
                EventOn = "AP_APR_HOLD_ON",
                EventOff = "AP_APR_HOLD_OFF",
                EventToggle = "AP_APR_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same pattern as approach, with the backcourse hold events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/bc",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT BACKCOURSE HOLD",
                    ObjectType = "int"
                },
                EventOn = "AP_BC_HOLD_ON",
                EventOff = "AP_BC_HOLD_OFF",
                EventToggle = "AP_BC_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same on, off and toggle pattern, with the heading hold events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/heading",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT HEADING LOCK",
                    ObjectType = "int"
                },
                EventOn = "AP_HDG_HOLD_ON",
                EventOff = "AP_HDG_HOLD_OFF",
                EventToggle = "AP_HDG_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // "sync" has no event here, so it copies the magnetic heading into the bug through
            // SyncFrom.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/heading_selected",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT HEADING LOCK DIR",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Settable = true
                },
                EventUp = "HEADING_BUG_INC",
                EventDown = "HEADING_BUG_DEC",
                EventSet = "HEADING_BUG_SET",
                SyncFrom = "indicators/heading_mag"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same on, off and toggle pattern, with the altitude hold events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/altitude",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT ALTITUDE LOCK",
                    ObjectType = "int"
                },
                EventOn = "AP_ALT_HOLD_ON",
                EventOff = "AP_ALT_HOLD_OFF",
                EventToggle = "AP_ALT_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // "sync" copies the indicated altitude into the selected altitude.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/altitude_selected",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT ALTITUDE LOCK VAR",
                    Units = "Feet",
                    ObjectType = "int",
                    Settable = true
                },
                EventUp = "AP_ALT_VAR_INC",
                EventDown = "AP_ALT_VAR_DEC",
                EventSet = "AP_ALT_VAR_SET_ENGLISH",
                SyncFrom = "indicators/altitude"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything for the vertical speed mode.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/vs",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT VERTICAL HOLD",
                    ObjectType = "int"
                },
                EventToggle = "AP_VS_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // padEvent controller 3 steps this. "set" sends AP_VS_VAR_SET_ENGLISH, and conversion
            // follows the default DataType, because none is given.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/vs_selected",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT VERTICAL HOLD VAR",
                    Units = "Feet/minute",
                    ObjectType = "int",
                    Settable = true
                },
                EventUp = "AP_VS_VAR_INC",
                EventDown = "AP_VS_VAR_DEC",
                EventSet = "AP_VS_VAR_SET_ENGLISH"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Has off and toggle events. It is not Settable, so "on" does nothing.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/att",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT ATTITUDE HOLD",
                    ObjectType = "int"
                },
                EventOff = "AP_ATT_HOLD_OFF",
                EventToggle = "AP_ATT_HOLD"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off, toggle and set each have an event. "set" uses the default DataType for
            // conversion.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/yd",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT YAW DAMPER",
                    ObjectType = "int"
                },
                EventOn = "YAW_DAMPER_ON",
                EventOff = "YAW_DAMPER_OFF",
                EventToggle = "YAW_DAMPER_TOGGLE",
                EventSet = "YAW_DAMPER_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );

            // on, off and toggle map to the flight level change events.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/ias",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT FLIGHT LEVEL CHANGE",
                    ObjectType = "int"
                },
                EventOn = "FLIGHT_LEVEL_CHANGE_ON",
                EventOff = "FLIGHT_LEVEL_CHANGE_OFF",
                EventToggle = "FLIGHT_LEVEL_CHANGE"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // padEvent controller 6 steps this through AP_SPD_VAR_INC and AP_SPD_VAR_DEC.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/ias_selected",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT AIRSPEED HOLD VAR",
                    Units = "Knots",
                    ObjectType = "int"
                },
                EventUp = "AP_SPD_VAR_INC",
                EventDown = "AP_SPD_VAR_DEC",
                EventSet = "AP_SPD_VAR_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // "on" sends AUTO_THROTTLE_TO_GA and "toggle" arms the auto throttle. "off" does
            // nothing.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/athr",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT THROTTLE ARM",
                    ObjectType = "int"
                },
                EventOn = "AUTO_THROTTLE_TO_GA",
                EventToggle = "AUTO_THROTTLE_ARM"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // No events, so it is read-only.
            AddFunction( new SkyFunction()
            {
                Category = "autopilot",
                Function = "autopilot/gs",
                DataDef = new DataDefinition()
                {
                    Name = "AUTOPILOT GLIDESLOPE HOLD",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

        }




        /// <summary>
        /// Registers NAV, COM and ADF frequencies, idents and flags. Standby frequencies carry the
        /// full set of tuning events.
        /// </summary>
        private void registerRadioFunctions()
        {
            // On and off are mapped to the whole-MHz increase and decrease; up and down step the
            // fractional part.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_stby",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "NAV STANDBY FREQUENCY:1",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventOn = "NAV1_RADIO_WHOLE_INC",
                EventOff = "NAV1_RADIO_WHOLE_DEC",
                EventUp = "NAV1_RADIO_FRACT_INC",
                EventDown = "NAV1_RADIO_FRACT_DEC",
                EventToggle = "NAV1_RADIO_SWAP",
                EventSet = "NAV1_STBY_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only "set" does anything. Tuning goes through the standby function and the swap.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_active",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "NAV ACTIVE FREQUENCY:1",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "NAV1_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );



            // The same event layout as nav1_stby, using the NAV2 events.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_stby",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "NAV STANDBY FREQUENCY:2",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventOn = "NAV2_RADIO_WHOLE_INC",
                EventOff = "NAV2_RADIO_WHOLE_DEC",
                EventUp = "NAV2_RADIO_FRACT_INC",
                EventDown = "NAV2_RADIO_FRACT_DEC",
                EventToggle = "NAV2_RADIO_SWAP",
                EventSet = "NAV2_STBY_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only "set" does anything, through NAV2_RADIO_SET.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_active",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "NAV ACTIVE FREQUENCY:2",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "NAV2_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // A string variable marked fmOnOff. It has no events, so FunctionCall does nothing
            // with it.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_name",
                FunctionMode = SkyFunctionMode.fmOnOff,
                DataDef = new DataDefinition()
                {
                    Name = "NAV NAME:1",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Read-only ident text for NAV1.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_ident",
                FunctionMode = SkyFunctionMode.fmOnOff,
                DataDef = new DataDefinition()
                {
                    Name = "NAV IDENT:1",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only name text for NAV2.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_name",
                FunctionMode = SkyFunctionMode.fmOnOff,
                DataDef = new DataDefinition()
                {
                    Name = "NAV NAME:2",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Read-only ident text for NAV2.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_ident",
                FunctionMode = SkyFunctionMode.fmOnOff,
                DataDef = new DataDefinition()
                {
                    Name = "NAV IDENT:2",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Read-only DME distance for NAV1.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_distance",
                DataDef = new DataDefinition()
                {
                    Name = "NAV DME:1",
                    Units = "Nautical miles",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only DME distance for NAV2.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_distance",
                DataDef = new DataDefinition()
                {
                    Name = "NAV DME:2",
                    Units = "Nautical miles",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only flag with no DataType, so the DataDefinition default applies.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_has_nav",
                DataDef = new DataDefinition()
                {
                    Name = "NAV HAS NAV:1",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only localizer flag for NAV1.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav1_has_loc",
                DataDef = new DataDefinition()
                {
                    Name = "NAV HAS LOCALIZER:1",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only NAV flag for NAV2.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_has_nav",
                DataDef = new DataDefinition()
                {
                    Name = "NAV HAS NAV:2",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only localizer flag for NAV2.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_has_loc",
                DataDef = new DataDefinition()
                {
                    Name = "NAV HAS LOCALIZER:2",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only NAV2 has a DME flag registered here.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/nav2_has_dme",
                DataDef = new DataDefinition()
                {
                    Name = "NAV HAS DME:2",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );






            // The same layout as nav1_stby, with COM_STBY_RADIO_SET as its set event.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/com1_stby",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "COM STANDBY FREQUENCY:1",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventOn = "COM1_RADIO_WHOLE_INC",
                EventOff = "COM1_RADIO_WHOLE_DEC",
                EventUp = "COM1_RADIO_FRACT_INC",
                EventDown = "COM1_RADIO_FRACT_DEC",
                EventToggle = "COM1_RADIO_SWAP",
                EventSet = "COM_STBY_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only "set" does anything, through COM_RADIO_SET.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/com1_active",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "COM ACTIVE FREQUENCY:1",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "COM_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );



            // The same layout as com1_stby, with the COM2 events.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/com2_stby",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "COM STANDBY FREQUENCY:2",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventOn = "COM2_RADIO_WHOLE_INC",
                EventOff = "COM2_RADIO_WHOLE_DEC",
                EventUp = "COM2_RADIO_FRACT_INC",
                EventDown = "COM2_RADIO_FRACT_DEC",
                EventToggle = "COM2_RADIO_SWAP",
                EventSet = "COM2_STBY_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only "set" does anything, through COM2_RADIO_SET.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/com2_active",
                FunctionMode = SkyFunctionMode.fmUpDown,
                DataDef = new DataDefinition()
                {
                    Name = "COM ACTIVE FREQUENCY:2",
                    Units = "MHz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "COM2_RADIO_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );



            // Only "set" does anything, through ADF1_PRIMARY_SET.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/adf1_active",
                DataDef = new DataDefinition()
                {
                    Name = "ADF ACTIVE FREQUENCY:1",
                    Units = "Hz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "ADF1_PRIMARY_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Toggle and sync send two different swap events, and "set" sends ADF_COMPLETE_SET.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/adf1_stby",
                DataDef = new DataDefinition()
                {
                    Name = "ADF STANDBY FREQUENCY:1",
                    Units = "Hz",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventSet = "ADF_COMPLETE_SET",
                EventToggle = "ADF1_RADIO_SWAP",
                EventSync = "ADF_RADIO_SWAP"
            }, NOTIFICATION_GROUPS.GROUP0 );



            // Read-only ADF signal value.
            AddFunction( new SkyFunction()
            {
                Category = "radio",
                Function = "radio/adf1_signal",
                DataDef = new DataDefinition()
                {
                    Name = "ADF SIGNAL:1",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

        }


        /// <summary>
        /// Registers the aircraft lights. Most have only a toggle event, and a few also have on,
        /// off and set events.
        /// </summary>
        private void registerLightsFunctions()
        {

            // Because EventOn, EventOff and EventToggle are all present, on, off and toggle always
            // send events. "set" sends PANEL_LIGHTS_SET with the value unconverted, since no
            // DataType is given.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/panel",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT PANEL",
                    ObjectType = "int"
                },
                ValueOn = 1,
                ValueOff = 0,
                EventOn = "PANEL_LIGHTS_ON",
                EventOff = "PANEL_LIGHTS_OFF",
                EventToggle = "PANEL_LIGHTS_TOGGLE",
                EventSet = "PANEL_LIGHTS_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same event layout as lights/panel, using the cabin events.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/cabin",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT CABIN",
                    ObjectType = "int"
                },
                ValueOn = 1,
                ValueOff = 0,
                EventOn = "CABIN_LIGHTS_ON",
                EventOff = "CABIN_LIGHTS_OFF",
                EventToggle = "TOGGLE_CABIN_LIGHTS",
                EventSet = "CABIN_LIGHTS_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/beacon",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT BEACON",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_BEACON_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off, toggle and set each have their own strobe event.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/strobe",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT STROBE",
                    ObjectType = "int"
                },
                EventOn = "STROBES_ON",
                EventOff = "STROBES_OFF",
                EventToggle = "STROBES_TOGGLE",
                EventSet = "STROBES_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/nav",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT NAV",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_NAV_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off, toggle and set each have their own landing light event.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/landing",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT LANDING",
                    ObjectType = "int"
                },
                EventOn = "LANDING_LIGHTS_ON",
                EventOff = "LANDING_LIGHTS_OFF",
                EventToggle = "LANDING_LIGHTS_TOGGLE",
                EventSet = "LANDING_LIGHTS_SET"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/taxi",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT TAXI",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_TAXI_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/logo",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT LOGO",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_LOGO_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/wing",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT WING",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_WING_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Only toggle does anything.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/recog",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT RECOGNITION",
                    ObjectType = "int"
                },
                EventToggle = "TOGGLE_RECOGNITION_LIGHTS"
            }, NOTIFICATION_GROUPS.GROUP0 );



            // Only toggle does anything, and it sends ALL_LIGHTS_TOGGLE.
            AddFunction( new SkyFunction()
            {
                Category = "lights",
                Function = "lights/all",
                DataDef = new DataDefinition()
                {
                    Name = "LIGHT STATES",
                    ObjectType = "int"
                },
                EventToggle = "ALL_LIGHTS_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );


        }


        /// <summary>
        /// Registers fuel quantity, flow, the tank selector and the ground pushback state.
        /// </summary>
        private void registerFuelFunctions()
        {

            // "up" sends ADD_FUEL_QUANTITY and "toggle" sends REPAIR_AND_REFUEL. The other
            // operations do nothing.
            AddFunction( new SkyFunction()
            {
                Category = "fuel",
                Function = "fuel/total",
                DataDef = new DataDefinition()
                {
                    Name = "FUEL SELECTED QUANTITY PERCENT",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                },
                EventUp = "ADD_FUEL_QUANTITY",
                EventToggle = "REPAIR_AND_REFUEL"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only fuel flow for engine 1.
            AddFunction( new SkyFunction()
            {
                Category = "fuel",
                Function = "fuel/flow",
                DataDef = new DataDefinition()
                {
                    Name = "ENG FUEL FLOW GPH:1",
                    ObjectType = "float",
                    Units = "Gallons per hour",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off, set and toggle map to the selector and valve events.
            AddFunction( new SkyFunction()
            {
                Category = "fuel",
                Function = "fuel/selector1",
                DataDef = new DataDefinition()
                {
                    Name = "FUEL TANK SELECTOR:1",
                    ObjectType = "int"
                },
                EventOn = "FUEL_SELECTOR_ALL",
                EventOff = "FUEL_SELECTOR_OFF",
                EventSet = "FUEL_SELECTOR_SET",
                EventToggle = "TOGGLE_FUEL_VALVE_ALL"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Up and down trigger unrelated ground service events here, not value steps.
            AddFunction( new SkyFunction()
            {
                Category = "ground",
                Function = "ground/pushback_state",
                DataDef = new DataDefinition()
                {
                    Name = "PUSHBACK STATE",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Settable = true
                },
                EventToggle = "TOGGLE_PUSHBACK",
                EventSync = "KEY_TUG_HEADING",
                EventUp = "TOGGLE_JETWAY",
                EventDown = "REQUEST_FUEL_KEY"
            }, NOTIFICATION_GROUPS.GROUP0 );

        }





        /// <summary>
        /// Registers engine 1 gauges and the engine start and shutdown events. Most are read-only.
        /// </summary>
        private void registerEngineFunctions()
        {
            // "on" sends ENGINE_AUTO_START, "off" sends ENGINE_AUTO_SHUTDOWN, and "toggle" sends
            // TOGGLE_ALL_STARTERS.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/running",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG COMBUSTION:1",
                    ObjectType = "int"
                },
                EventOn = "ENGINE_AUTO_START",
                EventOff = "ENGINE_AUTO_SHUTDOWN",
                EventToggle = "TOGGLE_ALL_STARTERS"
            }, NOTIFICATION_GROUPS.GROUP0 );

            // Uses the indexed variable name. engine/type later reads the name without an index.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/engine_type",
                DataDef = new DataDefinition()
                {
                    Name = "ENGINE TYPE:1",
                    ObjectType = "int"
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only engine gauge. The remaining engine functions follow the same pattern, with
            // different variables and units.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/n1",
                DataDef = new DataDefinition()
                {
                    Name = "TURB ENG N1:1",
                    ObjectType = "float",
                    Units = "Percent",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/n1_rpm",
                DataDef = new DataDefinition()
                {
                    Name = "ENG N1 RPM:1",
                    ObjectType = "float",
                    Units = "Rpm",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/n2",
                DataDef = new DataDefinition()
                {
                    Name = "TURB ENG N2:1",
                    ObjectType = "float",
                    Units = "Percent",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/n2_rpm",
                DataDef = new DataDefinition()
                {
                    Name = "ENG N2 RPM:1",
                    ObjectType = "float",
                    Units = "Rpm",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/itt",
                DataDef = new DataDefinition()
                {
                    Name = "TURB ENG ITT:1",
                    ObjectType = "float",
                    Units = "Celsius",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/egt",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG EXHAUST GAS TEMPERATURE:1",
                    ObjectType = "float",
                    Units = "Celsius",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read as INT32, while most other engine values are FLOAT32.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/rpm",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG RPM:1",
                    ObjectType = "int",
                    Units = "Rpm",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/rpm_max",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG PCT MAX RPM:1",
                    ObjectType = "float",
                    Units = "Percent",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );



            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/torque",
                DataDef = new DataDefinition()
                {
                    Name = "ENG TORQUE:1",
                    ObjectType = "float",
                    Units = "Foot pounds",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/torque_max",
                DataDef = new DataDefinition()
                {
                    Name = "TURB ENG MAX TORQUE PERCENT:1",
                    ObjectType = "float",
                    Units = "Percent",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/prop",
                DataDef = new DataDefinition()
                {
                    Name = "PROP RPM:1",
                    ObjectType = "float",
                    Units = "Rpm",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/prop_max",
                DataDef = new DataDefinition()
                {
                    Name = "PROP MAX RPM PERCENT:1",
                    ObjectType = "float",
                    Units = "Percent",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/oil_psi",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG OIL PRESSURE:1",
                    ObjectType = "float",
                    Units = "Psi",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/oil_temp",
                DataDef = new DataDefinition()
                {
                    Name = "GENERAL ENG OIL TEMPERATURE:1",
                    ObjectType = "float",
                    Units = "Celsius",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // A separate function from engine/engine_type, because its variable name has no index.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/type",
                DataDef = new DataDefinition()
                {
                    Name = "ENGINE TYPE",
                    ObjectType = "int",
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/cht",
                DataDef = new DataDefinition()
                {
                    Name = "ENG CYLINDER HEAD TEMPERATURE:1",
                    ObjectType = "float",
                    Units = "Celsius",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );



            // Read-only manifold pressure.
            AddFunction( new SkyFunction()
            {
                Category = "engine",
                Function = "engine/map",
                DataDef = new DataDefinition()
                {
                    Name = "ENG MANIFOLD PRESSURE:1",
                    ObjectType = "float",
                    Units = "inHG",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
        }


        /// <summary>
        /// Registers GPS state and the local flight plan change counter.
        /// </summary>
        private void registerGpsFunctions()
        {

            // Its 0 samples make the data handler call clear_PLN.
            AddFunction( new SkyFunction()
            {
                Category = "gps",
                Function = "gps/active_fpl",
                DataDef = new DataDefinition()
                {
                    Name = "GPS IS ACTIVE FLIGHT PLAN",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only distance to the next waypoint.
            AddFunction( new SkyFunction()
            {
                Category = "gps",
                Function = "gps/wp_distance",
                DataDef = new DataDefinition()
                {
                    Name = "GPS WP DISTANCE",
                    ObjectType = "float",
                    Units = "Nautical miles",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only identifier text of the next waypoint.
            AddFunction( new SkyFunction()
            {
                Category = "gps",
                Function = "gps/wp_next_id",
                DataDef = new DataDefinition()
                {
                    Name = "GPS WP NEXT ID",
                    ObjectType = "string",
                    DataType = SIMCONNECT_DATATYPE.STRING256
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Read-only time to the next waypoint.
            AddFunction( new SkyFunction()
            {
                Category = "gps",
                Function = "gps/wp_ete",
                DataDef = new DataDefinition()
                {
                    Name = "GPS WP ETE",
                    ObjectType = "Seconds",
                    DataType = SIMCONNECT_DATATYPE.INT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );

            // A local change counter bumped by MarkFPLasChanged. It starts as an int because it is
            // unboxed as int.
            AddFunction( new SkyFunction()
            {
                Category = "gps",
                Function = "gps/fpl_has_changed",
                DataDef = new DataDefinition()
                {
                    Name = "GPS HAS CHANGED",
                    ObjectType = "int",
                    DataType = SIMCONNECT_DATATYPE.INT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );

        }



        /// <summary>
        /// Registers pitot heat, anti-ice and a second master battery function.
        /// </summary>
        private void registerSystemsFunctions()
        {

            // on, off and toggle map to the pitot heat events.
            AddFunction( new SkyFunction()
            {
                Category = "systems",
                Function = "systems/pitot",
                DataDef = new DataDefinition()
                {
                    Name = "PITOT HEAT",
                    ObjectType = "int"
                },
                EventOn = "PITOT_HEAT_ON",
                EventOff = "PITOT_HEAT_OFF",
                EventToggle = "PITOT_HEAT_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // on, off and toggle map to the anti-ice events.
            AddFunction( new SkyFunction()
            {
                Category = "systems",
                Function = "systems/ice",
                DataDef = new DataDefinition()
                {
                    Name = "STRUCTURAL DEICE SWITCH",
                    ObjectType = "int"
                },
                EventOn = "ANTI_ICE_ON",
                EventOff = "ANTI_ICE_OFF",
                EventToggle = "ANTI_ICE_TOGGLE"
            }, NOTIFICATION_GROUPS.GROUP0 );


            // The same variable is also registered as switches/battery with a different toggle
            // event. Both functions are notified on every sample.
            AddFunction( new SkyFunction()
            {
                Category = "systems",
                Function = "systems/battery",
                DataDef = new DataDefinition()
                {
                    Name = "ELECTRICAL MASTER BATTERY",
                    ObjectType = "int",
                    Settable = true
                },
                EventToggle = "TOGGLE_MASTER_BATTERY_ALTERNATOR"
            }, NOTIFICATION_GROUPS.GROUP0 );



        }



        /// <summary>
        /// Registers wind speed, direction and the two aircraft-relative wind components. All are
        /// read-only.
        /// </summary>
        private void registerWindFunctions()
        {

            // Read-only wind speed in knots.
            AddFunction( new SkyFunction()
            {
                Category = "wind",
                Function = "wind/speed",
                DataDef = new DataDefinition()
                {
                    Name = "AMBIENT WIND VELOCITY",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "wind",
                Function = "wind/direction",
                DataDef = new DataDefinition()
                {
                    Name = "AMBIENT WIND DIRECTION",
                    Units = "Degrees",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "wind",
                Function = "wind/lateral",
                DataDef = new DataDefinition()
                {
                    Name = "AIRCRAFT WIND X",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );


            AddFunction( new SkyFunction()
            {
                Category = "wind",
                Function = "wind/longitudinal",
                DataDef = new DataDefinition()
                {
                    Name = "AIRCRAFT WIND Z",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32
                }
            }, NOTIFICATION_GROUPS.GROUP0 );
        }

        /// <summary>
        /// Registers five local reference speed values that start at 0.
        /// </summary>
        private void registerFakeRefSpeedsFunctions()
        {

            // These values are filled by load_CFG, cleanReferenceSpeeds and updateReferenceSpeeds,
            // never by the simulator.
            AddFunction( new SkyFunction()
            {
                Category = "vspeeds",
                Function = "vspeeds/vne",
                DataDef = new DataDefinition()
                {
                    Name = "VNE",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Filled from normal_operating_speed.
            AddFunction( new SkyFunction()
            {
                Category = "vspeeds",
                Function = "vspeeds/vno",
                DataDef = new DataDefinition()
                {
                    Name = "VNO",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Filled from max_flaps_extended.
            AddFunction( new SkyFunction()
            {
                Category = "vspeeds",
                Function = "vspeeds/vfe",
                DataDef = new DataDefinition()
                {
                    Name = "VFE",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Filled from flaps_up_stall_speed.
            AddFunction( new SkyFunction()
            {
                Category = "vspeeds",
                Function = "vspeeds/vs",
                DataDef = new DataDefinition()
                {
                    Name = "VS",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );


            // Filled from full_flaps_stall_speed.
            AddFunction( new SkyFunction()
            {
                Category = "vspeeds",
                Function = "vspeeds/vso",
                DataDef = new DataDefinition()
                {
                    Name = "VSO",
                    Units = "Knots",
                    ObjectType = "float",
                    DataType = SIMCONNECT_DATATYPE.FLOAT32,
                    Values = new object[1]
                    {
                        0
                    }
                },
                FakeFunction = true
            }, NOTIFICATION_GROUPS.GROUP0 );
        }

        /// <summary>
        /// Stores the status as an int through the int overload.
        /// </summary>
        public void setMusicStatus( int status )
        {
            setFunctionValue( "sim/music_status", status );
        }

        /// <summary>
        /// Replaces the initial value of 100.
        /// </summary>
        public void setMusicVolume( int volume )
        {
            setFunctionValue( "sim/music_volume", volume );
        }

        /// <summary>
        /// The session id is set before the function name, so a reader that sees the new function
        /// also sees the session it belongs to.
        /// </summary>
        public void setActiveFunction( string function, string sessionId )
        {
            // Both values are stored as strings through the string overload.
            setFunctionValue( "knob/session_id", sessionId );
            setFunctionValue( "knob/active_function", function );
        }

        /// <summary>
        /// Every recognized knob key ends up here, so the total count grows with each press or
        /// turn.
        /// </summary>
        public void increaseFunctionCount()
        {
            increaseFunction( "knob/knob_count" );
        }

        /// <summary>
        /// Adds 1 to an int counter held in Values[0]. Does nothing for an unknown name.
        /// </summary>
        public void increaseFunction(string funct)
        {
            // Uses the same linear lookup by name as GetFunction.
            var function = GetFunction(funct);

            if ( function != null )
            {
                // The unbox needs an int in Values[0]. For example, 7 becomes 8 in a new
                // one-element array.
                function.DataDef.Values = new object[1]
                {
                    ( int ) function.DataDef.Values[0] + 1
                };
            }
        }


        /// <summary>
        /// Handles encoder controllers from an MPD218 pad and ignores every other device. A value
        /// of 127 means "down" and any other value means "up".
        /// </summary>
        public void padEvent( string device, int controller, int value )
        {
            // Input from any other device name is ignored entirely.
            if ( device == "MPD218" )
            {
                // Controllers 1 to 6 map to heading, OBS, vertical speed, altimeter, altitude and
                // speed. Any other controller is ignored.
                switch ( controller )
                {
                    // HEADING
                    case 1:
                        {
                            // For example, a value of 1 or 65 both count as "up", and only 127
                            // counts as "down".
                            if ( value == 127 )
                            {
                                FunctionCall( "autopilot/heading_selected", "down" );
                            }
                            else
                            {
                                FunctionCall( "autopilot/heading_selected", "up" );
                            }
                        }
                        break;

                    // OBS
                    case 2:
                        {
                            // Both functions are looked up before routing, and missing ones leave
                            // the target empty.
                            var gpsDrivesNav1 = GetFunction("autopilot/navgps");

                            var navSelected = GetFunction("autopilot/navsrc1");

                            string functionTarget = "";

                            // OBS is routed to obs1 or obs2 only when the GPS is not driving NAV1
                            // and the selected source is 1 or 2. Otherwise, and while the
                            // functions are not registered, the event is dropped.
                            if (gpsDrivesNav1 != null && navSelected != null && Convert.ToInt32(gpsDrivesNav1.DataDef.Values[0]) == 0)
                            {

                                // The two checks are not exclusive in form, but a single value can
                                // match only one of them.
                                if (Convert.ToInt32(navSelected.DataDef.Values[0]) == 1)
                                {
                                    functionTarget = "indicators/obs1";
                                }

                                if (Convert.ToInt32(navSelected.DataDef.Values[0]) == 2)
                                {
                                    functionTarget = "indicators/obs2";
                                }

                            }

                            // An empty target means the OBS event is dropped.
                            if ( !string.IsNullOrEmpty( functionTarget ) )
                            {
                                if ( value == 127 )
                                {
                                    FunctionCall( functionTarget, "down" );
                                }
                                else
                                {
                                    FunctionCall( functionTarget, "up" );
                                }
                            }
                        }
                        break;

                    // VERTICAL SPEED
                    case 3:
                        {
                            // The same "127 means down" rule applies to vertical speed.
                            if ( value == 127 )
                            {
                                FunctionCall( "autopilot/vs_selected", "down" );
                            }
                            else
                            {
                                FunctionCall( "autopilot/vs_selected", "up" );
                            }
                        }
                        break;

                    // ALTIMETER
                    case 4:
                        {
                            // This steps the altimeter setting through the KOHLSMAN events.
                            if ( value == 127 )
                            {
                                FunctionCall( "indicators/baro", "down" );
                            }
                            else
                            {
                                FunctionCall( "indicators/baro", "up" );
                            }
                        }
                        break;

                    // ALTITUDE
                    case 5:
                        {
                            // Steps the selected autopilot altitude.
                            if ( value == 127 )
                            {
                                FunctionCall( "autopilot/altitude_selected", "down" );
                            }
                            else
                            {
                                FunctionCall( "autopilot/altitude_selected", "up" );
                            }
                        }
                        break;

                    // SPEED
                    case 6:
                        {
                            // Steps the selected autopilot airspeed.
                            if ( value == 127 )
                            {
                                FunctionCall( "autopilot/ias_selected", "down" );
                            }
                            else
                            {
                                FunctionCall( "autopilot/ias_selected", "up" );
                            }
                        }
                        break;


                    default:
                        break;

                }

            }
        }


        /// <summary>
        /// Maps knob keys to the function named in knob/active_function. Every recognized key also
        /// bumps its own counter and the total knob count, even when no function is called.
        /// </summary>
        public void keyHookEvent( ConsoleKey key )
        {
            // Nothing happens, counters included, until knob/active_function is registered.
            var function = GetFunction( "knob/active_function" );

            if ( function != null )
            {
                // The active function's name is read as text and may be empty, in which case only
                // the counters change.
                var functionName = function.DataDef.DataValue;

                // Only the local OBS name is rewritten. Every other name is used as it is.
                switch ( functionName )
                {
                    // The local OBS is resolved to obs1 or obs2 by the same rule as padEvent. It
                    // resolves to empty when the GPS drives NAV1, so only the counters change.
                    case "indicators/obs":
                        {
                            var gpsDrivesNav1 = GetFunction( "autopilot/navgps" );

                            var navSelected = GetFunction( "autopilot/navsrc1" );

                            string functionTarget = "";

                            // Unlike padEvent, these lookups are not checked for null before use.
                            if ( Convert.ToInt32( gpsDrivesNav1.DataDef.Values[0] ) == 0 )
                            {

                                if ( Convert.ToInt32( navSelected.DataDef.Values[0] ) == 1 )
                                {
                                    functionTarget = "indicators/obs1";
                                }

                                if ( Convert.ToInt32( navSelected.DataDef.Values[0] ) == 2 )
                                {
                                    functionTarget = "indicators/obs2";
                                }

                            }

                            // The rewritten name replaces the local OBS for all the key cases
                            // below.
                            functionName = functionTarget;
                        }
                        break;
                }

                // F17 and F18 turn the knob, F16 is a short press, F13 and F21 are long presses,
                // and F19 and F20 are pressed turns. F22 and F23 mark the button going down and
                // up.
                switch ( key )
                {
                    // A clockwise turn runs the function's "up" operation.
                    case ConsoleKey.F17:
                        {
                            // map/zoom is excluded from FunctionCall; it still counts the key so
                            // clients can react to it.
                            if ( !string.IsNullOrEmpty( functionName ) && functionName != "map/zoom" )
                            {
                                FunctionCall( functionName, "up" );
                            }

                            increaseFunction( "knob/clockwise" );
                            increaseFunctionCount();
                        }
                        break;

                    // A counterclockwise turn runs the function's "down" operation.
                    case ConsoleKey.F18:
                        {
                            if ( !string.IsNullOrEmpty( functionName ) && functionName != "map/zoom" )
                            {
                                FunctionCall( functionName, "down" );
                            }

                            increaseFunction( "knob/counterclockwise" );
                            increaseFunctionCount();
                        }
                        break;

                    // A short press runs "sync". For example, with autopilot/heading_selected
                    // active, it copies the magnetic heading into the bug.
                    case ConsoleKey.F16:
                        {
                            if ( !string.IsNullOrEmpty( functionName ) && functionName != "map/zoom" )
                            {
                                FunctionCall( functionName, "sync");
                            }

                            increaseFunction( "knob/press" );
                            increaseFunctionCount();
                        }
                        break;

                    // F13 and F21 share this branch. F23 produces F21 after a long hold.
                    case ConsoleKey.F13:
                    case ConsoleKey.F21:
                        {
                            if ( !string.IsNullOrEmpty( functionName ) && functionName != "map/zoom" )
                            {
                                // A long press sets the function to 0 through its set path.
                                FunctionCall( functionName, "set", 0 );
                            }

                            increaseFunction( "knob/press_long" );
                            increaseFunctionCount();
                        }
                        break;

                    // Pressed rotations only update counters and never call a function.
                    case ConsoleKey.F19:
                        // Only the pressed-rotation counter and the total count change.
                        increaseFunction( "knob/press_clockwise" );
                        increaseFunctionCount();

                        break;
                    case ConsoleKey.F20:
                        increaseFunction( "knob/press_counterclockwise" );
                        increaseFunctionCount();

                        break;

                    // The knob button's down (F22) and up (F23): a hold of more than knobLongPress ms is a long press.
                    case ConsoleKey.F22:
                        // Only the time is stored. No counter changes until the button comes up.
                        knobPressedAt = DateTime.Now;
                        break;

                    case ConsoleKey.F23:
                        // Worked example: down at 0 ms and up at 300 ms gives 300 ≤ 500, so F16
                        // runs sync and bumps knob/press. Up at 800 ms becomes F21, which sets 0
                        // and bumps knob/press_long.
                        keyHookEvent( ( DateTime.Now - knobPressedAt ).TotalMilliseconds <= knobLongPress ? ConsoleKey.F16 : ConsoleKey.F21 );
                        break;
                }
            }
        }



    }
}
