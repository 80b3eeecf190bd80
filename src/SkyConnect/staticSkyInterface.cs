using System;
using System.IO;
using SkyMediaPlayer;

namespace SkyConnect
{
    /// <summary>
    /// Holds the program's one simulator interface, music player and knob hook.
    /// </summary>
    public static class staticSkyInterface
    {
        public static SkyInterface skyInterface = new SkyInterface();
        public static SkyPlayer skyPlayer = new SkyPlayer();
        public static SkyKeyHook skyKeyHook { get; set; }

        // 1 and 2 are the SimConnect simulators, 3 is X-Plane; this build talks through SimConnect.
        public static int simulatorCode = 1;
        public static string simulatorName = "SimConnect";

        // The documents that the viewer opens: PDFs in its frame, flights and plans in the simulator.
        public static string[] allowedFileExtensions = new string[] { ".pdf", ".flt", ".pln", ".fms" };

        public static string currentAircraft
        {
            get { return skyInterface.GetFunctionValue("aircraft/title"); }
        }

        public static string currentCategory
        {
            get { return skyInterface.GetFunctionValue("aircraft/category"); }
        }

        public static void _wmp_StatusChange()
        {
            skyInterface.setMusicStatus(skyPlayer.playState);
        }

        private static CalroTra.NetKnobster netKnobster;

        // The Knobster's event codes 0x80 to 0x86 are the knob keys F17 to F23.
        public static void keyHookStart()
        {
            skyKeyHook.Start();
            netKnobster = new CalroTra.NetKnobster();
            netKnobster.OnKnobsterEvent += (sender, code) => skyInterface.keyHookEvent((ConsoleKey)code);
            try
            {
                netKnobster.Start();
            }
            catch (DllNotFoundException)
            {
                CalroTra.SkScLogger.Log("Knobster library libknobster not found, Knobster thread canceled.", "INFO");
            }
        }

        public static void keyHookStop()
        {
            skyKeyHook?.Stop();
            netKnobster?.Stop();
        }

        // Turns the OBS so that the radial error becomes zero: the needle centres on the current radial.
        private static void ObsSync(string obsFunction, string radialErrorFunction)
        {
            double obs = Convert.ToDouble(skyInterface.GetFunctionValue(obsFunction));
            double error = Convert.ToDouble(skyInterface.GetFunctionValue(radialErrorFunction));
            skyInterface.FunctionCall(obsFunction, "set", Math.Round((obs + error + 360) % 360));
        }

        public static void ObsSync1()
        {
            ObsSync("indicators/obs1", "indicators/radial_error1");
        }

        public static void ObsSync2()
        {
            ObsSync("indicators/obs2", "indicators/radial_error2");
        }

        public static void ObsSyncXP()
        {
            ObsSync("indicators/obs", "indicators/radial_error1");
        }

        // One folder for each airport of the loaded route, in the document folder.
        public static void createAirportFolers()
        {
            foreach (var waypoint in skyInterface.waypoints)
            {
                if (waypoint.type == 1)
                {
                    Directory.CreateDirectory(Path.Combine(CalroTra.SkScConfig.documentFolder, CalroTra.SkScUtils.MakeValidFileName(waypoint.identifier)));
                }
            }
        }
    }
}
