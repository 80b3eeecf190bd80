/*
 * Keeps a shared set of simulator functions keyed by id, each holding its current value, and
 * offers name-based reads and writes over them. The rest of the class uses these to publish
 * reference speeds, flight-plan change counters, music status and knob activity. Input from a MIDI
 * pad, and from a knob that sends F13–F23 key codes, becomes calls to the virtual FunctionCall
 * with an operation of up, down, sync or set. This base leaves FunctionCall empty for subclasses
 * to carry out. The static GetWaypointData enriches route waypoints from the navigation database.
 * Every name lookup searches skyFunctions, so a function must be registered there before its value
 * can be read or changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Dynamic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using CalroTra;
using CalroTra.Models;

namespace SkyConnect
{
    public class SkyInterfaceBase
    {
        /// <summary>
        /// Count of registered functions. ClearSubscriptions resets it together with skyFunctions,
        /// so the two are kept in step.
        /// </summary>
        protected uint _FUNCTIONS_Count { get; set; }

        /// <summary>
        /// Milliseconds since the last data arrived, or -1 while lastDataReceived still holds its
        /// initial DateTime.MinValue. For example, data received 1.5 s ago gives 1500.
        /// </summary>
        public int elapsedTime
        {
            get
            {
                if (lastDataReceived == DateTime.MinValue)
                    return -1;

                return (int)((DateTime.Now - lastDataReceived).TotalMilliseconds);
            }
        }
        protected DateTime tickTime = DateTime.Now;
        protected static DateTime onAirFrom;
        protected static DateTime onAirTo;

        protected long tickCount = 0;
        public long simCount = -1;
        protected static int onground_any = -1;

        /// <summary>
        /// Cleared by cleanReferenceSpeeds; updateReferenceSpeeds writes only the vspeeds functions
        /// and leaves this dictionary alone.
        /// </summary>
        public Dictionary<string, double> referenceSpeeds = new Dictionary<string, double>();
        /// <summary>
        /// Keyed by numeric id, but every lookup in this class matches on SkyFunction.Function, the
        /// name, by scanning the values.
        /// </summary>
        public ConcurrentDictionary<uint, SkyFunction> skyFunctions = new ConcurrentDictionary<uint, SkyFunction>();

        public DateTime lastDataReceived { get; set; } = DateTime.MinValue;
        public string lastAircraftFilename { get; set; } = String.Empty;

        public string lastFLTFilename { get; set; } = String.Empty;
        public string lastPLNFilename { get; set; } = String.Empty;

        public List<RouteWaypoint> waypoints = new List<RouteWaypoint>();

        /// <summary>
        /// Set on F22 (knob down) and read on F23 (knob up) to measure the hold. Until the first
        /// F22 it holds the construction time.
        /// </summary>
        public DateTime knobPressedAt = DateTime.Now;
        /// <summary>
        /// Hold threshold in milliseconds: a hold up to and including this counts as a short press.
        /// </summary>
        public int knobLongPress = 500;

        public SkyInterfaceBase(){
            
            }

        virtual public void Start() { }
        virtual public void Stop() { }

        /// <summary>
        /// Drops every registered function and zeroes the count, so later name lookups find nothing
        /// until functions are added again.
        /// </summary>
        public virtual void ClearSubscriptions()
        {
            skyFunctions.Clear();
            this._FUNCTIONS_Count = 0;

        }

        public virtual void FunctionCall(string functionName, string operation, object value = null)
        {

        }

        /// <summary>
        /// Returns the first function whose name matches, or null: with no match FirstOrDefault
        /// yields a default pair whose Value is null. If two entries share a name, which one is
        /// found depends on the dictionary's enumeration order.
        /// </summary>
        public SkyFunction GetFunction(string functionName)
        {
            return skyFunctions.FirstOrDefault(x => x.Value.Function == functionName).Value;
        }

        /// <summary>
        /// Same search as GetFunction; 0 stands for "not registered".
        /// </summary>
        public UInt32 GetFunctionId(string functionName)
        {
            SkyFunction function = skyFunctions.FirstOrDefault(x => x.Value.Function == functionName).Value;

            if (function == null)
                return 0;

            return function.Id;
        }

        /// <summary>
        /// Returns an empty string for an unknown name, so callers cannot tell a missing function
        /// from one whose value is empty.
        /// </summary>
        public string GetFunctionValue(string functionName)
        {
            SkyFunction function = skyFunctions.FirstOrDefault(x => x.Value.Function == functionName).Value;

            if (function == null)
                return "";

            return function.DataDef.DataValue;
        }

        /// <summary>
        /// The setFunctionValue overloads replace the value array with a single element boxed as
        /// the argument's type, and do nothing for an unknown name. The int overload matters for
        /// counters: increaseFunction and MarkFPLasChanged unbox Values[0] with an int cast, which
        /// only succeeds on a boxed int.
        /// </summary>
        public void setFunctionValue(string functionName, int value)
        {
            SkyFunction function = GetFunction(functionName);
            if (function != null)

                function.DataDef.Values = new object[] { value };

        }

        public void setFunctionValue(string functionName, float value)
        {
            SkyFunction function = GetFunction(functionName);

            if (function != null)
                function.DataDef.Values = new object[] { value };

        }

        public void setFunctionValue(string functionName, Double value)
        {
            SkyFunction function = GetFunction(functionName);

            if (function != null)
                function.DataDef.Values = new object[] { value };

        }

        public void setFunctionValue(string functionName, string value)
        {
            SkyFunction function = GetFunction(functionName);

            if (function != null)
                function.DataDef.Values = new object[] { value };
        }

        /// <summary>
        /// Empties the cached dictionary and zeroes the five vspeeds functions. Any that are not
        /// registered are skipped.
        /// </summary>
        public void cleanReferenceSpeeds()
        {
            referenceSpeeds.Clear();

            setFunctionValue("vspeeds/vne", 0);
            setFunctionValue("vspeeds/vno", 0);
            setFunctionValue("vspeeds/vfe", 0);
            setFunctionValue("vspeeds/vs", 0);
            setFunctionValue("vspeeds/vso", 0);
        }

        /// <summary>
        /// Bumps the gps/fpl_has_changed counter by one, e.g. 4 → 5, so its value changes whenever
        /// the plan does. Unlike increaseFunction there is no null check, so the function must be
        /// registered and hold an int.
        /// </summary>
        public void MarkFPLasChanged()
        {
            SkyFunction fn = GetFunction("gps/fpl_has_changed");
           
            fn.DataDef.Values = new object[] { ((int)fn.DataDef.Values[0]) + 1 };


        }

        /// <summary>
        /// Clears the route and then marks the plan changed, so the counter reflects the now-empty
        /// list.
        /// </summary>
        public void clear_PLN()
        {
            waypoints.Clear();
            MarkFPLasChanged();
        }

        /// <summary>
        /// All five speeds default to 0, so calling it with no arguments zeroes them, like
        /// cleanReferenceSpeeds minus the dictionary clear.
        /// </summary>
        public void updateReferenceSpeeds(int vne = 0, int vno = 0, int vfe = 0, int vs = 0, int vso = 0)
        {
            setFunctionValue("vspeeds/vne", vne);
            setFunctionValue("vspeeds/vno", vno );
            setFunctionValue("vspeeds/vfe", vfe);
            setFunctionValue("vspeeds/vs", vs);
            setFunctionValue("vspeeds/vso", vso);
            

        }

        /// <summary>
        /// Fills waypoint.metadata and waypoint.via from the database according to waypoint.type,
        /// whose values are earth_nav rowCode values. Any exception is logged and swallowed, so the
        /// waypoint may be left partly filled.
        /// </summary>
        public static void GetWaypointData(RouteWaypoint waypoint)
        {
         
     
            try
            {
                switch (waypoint.type)
                {
                    case 1: //AIRPORT
                        using (var ctx = new aviatorContext())
                        {

                            // Copied into a local so the LINQ queries below capture a plain
                            // string.
                            var identifier = waypoint.identifier;

                            // The metadata for an airport is this expando, assigned even when no
                            // airport matches, in which case only its airport member, null, is
                            // set.
                            dynamic ap = new ExpandoObject();
                            ap.airport = ctx.Airports.Where(a => a.Icao == identifier).FirstOrDefault();
                            if (ap.airport != null)
                            {
                                ap.runways = ctx.Runways.Where(a => a.Airport == identifier).ToArray();

                                // rowCode 4 rows tied to the airport are its ILS entries, as the
                                // per-runway checks below also use rowCode 4.
                                ap.ils =  ctx.EarthNav.Where(a => a.Airport == identifier && a.RowCode == 4).ToArray();

                                // Picks navaids of rowCode 3, 12 or 13 whose summed latitude and
                                // longitude gap from the airport is under 1 degree, nearest first.
                                // For example, an airport at 10, 20 and a navaid at 10.4, 20.5
                                // give 0.4 + 0.5 = 0.9, which is kept. Invariant culture keeps the
                                // decimal separator a dot in the SQL text.
                                string query = string.Format(CultureInfo.InvariantCulture, "SELECT *, (ABS({0} - latitude) + ABS({1} - longitude)) as distance " +
                                               " FROM earth_nav  where (rowCode = 3 or rowCode = 12 or rowCode = 13) and (ABS({0} - latitude) + ABS({1} - longitude)) < 1" +
                                               " ORDER BY ABS({0} - latitude) + ABS({1} - longitude) ASC", (object)ap.airport.Latitude, (object)ap.airport.Longitude);

                                ap.vordme = ctx.EarthNav.FromSqlRaw(query).ToList();

                                // For each runway, flags whether an ILS row exists for runway end
                                // A and for end B. Convert.ChangeType hands back the same runway
                                // object, so the flags land on the entries in ap.runways.
                                foreach (var rw in ap.runways)
                                {
                                    Runways g = Convert.ChangeType(rw, typeof(Runways));
                                    g.rwyA_hasILS = ctx.EarthNav.Where(e => e.Airport == g.Airport && e.RowCode == 4 && e.Runway == g.RunwayA ).Count() > 0;
                                    g.rwyB_hasILS = ctx.EarthNav.Where(e => e.Airport == g.Airport && e.RowCode == 4 && e.Runway == g.RunwayB).Count() > 0;

                                }



                                waypoint.via = ap.airport.Name;
                            }

                            waypoint.metadata = ap;
                        }
                        break;

                    case 2: //VOR
                    case 3: //NDB
                    case 12: //INTERSECTION
                    case 13: //FIX
                        using (var ctx = new aviatorContext())
                        {
                            // Squared degree distance under 0.1 means within about 0.316 degrees.
                            // For example, an offset of 0.2, 0.2 gives 0.08 and is accepted, while
                            // 0.3, 0.1 gives exactly 0.1 and is rejected. The nearest row with the
                            // same identifier wins, and no match leaves metadata null.
                            string query = "SELECT ((latitude - {0})*(latitude - {0})) + ((longitude - {1})*(longitude - {1})) as distance, * FROM earth_nav where identifier = {2} and distance < 0.1 order by distance limit 1";


                            // The {0}–{2} placeholders are filled by FromSqlRaw as parameters from
                            // the waypoint's own coordinates and identifier.
                            waypoint.metadata = ctx.EarthNav.FromSqlRaw(query, waypoint.latitude, waypoint.longitude, waypoint.identifier).FirstOrDefault();
                            if (waypoint.metadata != null)
                            {
                           
                                waypoint.via = (waypoint.metadata as EarthNav).Name;
                            }
                        }
                        break;
                    
                    default:
                        using (var ctx = new aviatorContext())
                        {

                            // With the type unknown there is no distance limit: the nearest row
                            // with the identifier is taken, wherever it is.
                            string query = "SELECT ((latitude - {0})*(latitude - {0})) + ((longitude - {1})*(longitude - {1})) as distance, * FROM earth_nav where identifier = {2} order by distance limit 1";


                            waypoint.metadata = ctx.EarthNav.FromSqlRaw(query, waypoint.latitude, waypoint.longitude, waypoint.identifier).FirstOrDefault();
                            if (waypoint.metadata != null)
                            {
                                // The matched row supplies the type, position and name, so an
                                // untyped waypoint leaves here typed and snapped to the database
                                // coordinates.
                                waypoint.type = (int) (waypoint.metadata as EarthNav).RowCode.Value;
                                waypoint.latitude = (waypoint.metadata as EarthNav).Latitude.Value;
                                waypoint.longitude = (waypoint.metadata as EarthNav).Longitude.Value;
                                waypoint.via = (waypoint.metadata as EarthNav).Name;
                            }
                        }
                        break;


                }

            } catch(Exception e)
            {
                SkScLogger.LogException(e, "GetWaypointData exception", "ERROR");
            }

            
        }
     
        /// <summary>
        /// Multiplies by 180/π, so π radians gives 180.
        /// </summary>
        public double ConvertRadiansToDegrees(double radians)
        {
            return (180 / Math.PI) * radians;
        }

        public void setMusicStatus(int status)
        {
            setFunctionValue("sim/music_status", status);
           
        }

        public void setMusicVolume(int volume)
        {
            setFunctionValue("sim/music_volume", volume);

        }


        /// <summary>
        /// Only the device named "MPD218" is mapped. For each controller, a value of exactly 127
        /// sends "down" and any other value sends "up".
        /// </summary>
        public void padEvent(string device, int controller, int value)
        {
            if (device == "MPD218") //mapping for midi PAD controller
            {
     
                switch (controller)
                {
                    case 1: //heading

                        if (value == 127)
                        {
                            FunctionCall("autopilot/heading_selected", "down");
                        } else
                            FunctionCall("autopilot/heading_selected", "up");
                        break;

                    // The target OBS depends on the nav source: nothing when autopilot/navgps is
                    // non-zero, obs1 or obs2 when navsrc1 is 1 or 2, otherwise nothing. Both
                    // functions must be registered, as their values are read without a null check.
                    case 2: //OBS of the active nav source
                        SkyFunction autopilot_navgps = GetFunction("autopilot/navgps");
                        SkyFunction autopilot_navsrc1 = GetFunction("autopilot/navsrc1");

                        string function = "";
                        if (System.Convert.ToInt32(autopilot_navgps.DataDef.Values[0]) == 0)
                        {
                            if (System.Convert.ToInt32(autopilot_navsrc1.DataDef.Values[0]) == 1)
                                function = "indicators/obs1";
                            if (System.Convert.ToInt32(autopilot_navsrc1.DataDef.Values[0]) == 2)
                                function = "indicators/obs2";

                        }

                        if (!String.IsNullOrEmpty(function))
                        {
                            if (value == 127)
                            {
                                FunctionCall(function, "down");
                            }
                            else
                                FunctionCall(function, "up");
                        }

                          
                        break;

                    case 3: //VS

                        if (value == 127)
                        {
                            FunctionCall("autopilot/vs_selected", "down");
                        }
                        else
                            FunctionCall("autopilot/vs_selected", "up");
                        break;

 
                    case 4: //QNH
                        if (value == 127)
                        {
                            FunctionCall("indicators/baro", "down");
                        }
                        else
                            FunctionCall("indicators/baro", "up");
                        break;

                    case 5: //altitude
                        if (value == 127)
                        {
                            FunctionCall("autopilot/altitude_selected", "down");
                        }
                        else
                            FunctionCall("autopilot/altitude_selected", "up");
                        break;

                    case 6: // AIRSPEED
                        if (value == 127)
                        {
                            FunctionCall("autopilot/ias_selected", "down");
                        }
                        else
                            FunctionCall("autopilot/ias_selected", "up");
                        break;



                }
            }
        }
 
        /// <summary>
        /// Records which function the knob drives and for which session. keyHookEvent reads
        /// knob/active_function back on every key.
        /// </summary>
        public void setActiveFunction(string function, string sessionId)
        {
            setFunctionValue("knob/session_id", sessionId);
            setFunctionValue("knob/active_function", function);


        }

        public void increaseFunctionCount()
        {

            increaseFunction("knob/knob_count");
        }
        /// <summary>
        /// Adds one to an int counter; an unknown name is ignored.
        /// </summary>
        public void increaseFunction(string funct)
        {
            SkyFunction fn = GetFunction(funct);
            if (fn != null)
                fn.DataDef.Values = new object[] { ((int)fn.DataDef.Values[0]) + 1 };

        }


        /// <summary>
        /// Handles knob key codes. Each gesture calls FunctionCall on the active function and bumps
        /// its own knob counter plus knob/knob_count. map/zoom is never passed to FunctionCall, but
        /// its counters still move.
        /// </summary>
        public void keyHookEvent(ConsoleKey key)
        {

    
            SkyFunction sf = GetFunction("knob/active_function");
            if (sf == null) return;

            // The active function's stored value is a function name.
            var active_function = sf.DataDef.DataValue;

            // The generic "indicators/obs" is resolved to obs1 or obs2 by the same nav-source rule
            // as the pad. If neither applies it becomes empty, so no FunctionCall is made but the
            // counters still increase.
            if (active_function == "indicators/obs")
            {
                SkyFunction autopilot_navgps = GetFunction("autopilot/navgps");
                SkyFunction autopilot_navsrc1 = GetFunction("autopilot/navsrc1");

                string function = "";
                if (System.Convert.ToInt32(autopilot_navgps.DataDef.Values[0]) == 0)
                {
                    if (System.Convert.ToInt32(autopilot_navsrc1.DataDef.Values[0]) == 1)
                        function = "indicators/obs1";
                    if (System.Convert.ToInt32(autopilot_navsrc1.DataDef.Values[0]) == 2)
                        function = "indicators/obs2";

                }

                active_function = function;
            }


            // F14 and F15 are ignored. F17 and F18 turn the knob clockwise and counterclockwise.
            // F16 is a press and sends "sync". F13 and F21 are a long press and send "set" with 0.
            // F19 and F20 only count a turn made while pressed.
            switch (key)
            {
                case ConsoleKey.F14:
                case ConsoleKey.F15:
                    break;

                case ConsoleKey.F17:

                    if (!String.IsNullOrEmpty(active_function))
                    {
                        if (active_function != "map/zoom")
                            FunctionCall(active_function, "up");
                    }
                    increaseFunction("knob/clockwise");
                    increaseFunctionCount();

                    break;

                case ConsoleKey.F18:
                    if (!String.IsNullOrEmpty(active_function))
                    {
                        if (active_function != "map/zoom")
                            FunctionCall(active_function, "down");
                    }                     
                    increaseFunction("knob/counterclockwise");
                    increaseFunctionCount();
                    break;

                case ConsoleKey.F16:
                    if (!String.IsNullOrEmpty(active_function))
                    {
                        if (active_function != "map/zoom")
                            FunctionCall(active_function, "sync");
                    }

                    increaseFunction("knob/press");
                    increaseFunctionCount();
                    break;

                case ConsoleKey.F13:
                case ConsoleKey.F21:
                    if (!String.IsNullOrEmpty(active_function))
                    {
                        if (active_function != "map/zoom")
                            FunctionCall(active_function, "set", 0);
                    }

                    increaseFunction("knob/press_long");
                    increaseFunctionCount();
                    break;

                case ConsoleKey.F19:
                    increaseFunction("knob/press_clockwise");
                    increaseFunctionCount();
                    break;

                case ConsoleKey.F20:
                    increaseFunction("knob/press_counterclockwise");
                    increaseFunctionCount();
                    break;

                case ConsoleKey.F22:
                    knobPressedAt = DateTime.Now;

                    break;

                // Key-up of the knob: a hold of at most knobLongPress ms (500 by default) replays
                // as a short press (F16), anything longer as a long press (F21). For example, F22
                // at t=0 and F23 at t=620 ms gives a long press. If F22 never came, knobPressedAt still holds
                // construction time, so the gap is usually long.
                case ConsoleKey.F23:

                    double elapsed = (DateTime.Now - knobPressedAt).TotalMilliseconds;
                    if (elapsed <= knobLongPress)
                    {
                        // Replays the short press through this same method, so the active function
                        // and counters are handled exactly as for a real F16.
                        keyHookEvent(ConsoleKey.F16);
                        return;
                    }


                    keyHookEvent(ConsoleKey.F21);
                    break;

                    

            }
        }



    }
}
