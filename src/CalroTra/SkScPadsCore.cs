using System;
using System.IO;
using System.Threading;

namespace CalroTra
{
    /// <summary>
    /// Reads the control changes of the MPD218 MIDI pad from its ALSA raw MIDI port and hands each
    /// one to the simulator interface.
    /// </summary>
    public static class SkScPadsCore
    {
        public static bool padControllerRunning { get; private set; }

        /// <summary>
        /// Looks for the sound card whose id is MPD218 and reads its first raw MIDI port in a
        /// background thread; without one it only logs.
        /// </summary>
        public static void Start()
        {
            string[] cards = Directory.Exists("/proc/asound") ? Directory.GetDirectories("/proc/asound", "card*") : Array.Empty<string>();
            foreach (string card in cards)
            {
                string idFile = Path.Combine(card, "id");
                string port = "/dev/snd/midiC" + Path.GetFileName(card).Substring(4) + "D0";
                if (File.Exists(idFile) && File.ReadAllText(idFile).Trim() == "MPD218" && File.Exists(port))
                {
                    FileStream stream = new FileStream(port, FileMode.Open, FileAccess.Read);
                    padControllerRunning = true;
                    Thread padThread = new Thread(() => ReadPort(stream));
                    padThread.IsBackground = true;
                    padThread.Name = "SkScPadsCore_Thread";
                    padThread.Start();
                    return;
                }
            }

            SkScLogger.Log("No MPD218 MIDI port found. Pads thread canceled.", "INFO");
        }

        private static void ReadPort(FileStream stream)
        {
            try
            {
                ReadControlChanges(stream);
            }
            catch (Exception e)
            {
                SkScLogger.LogException(e, "SkScPadsCore", "ERROR");
            }
            finally
            {
                stream.Dispose();
                padControllerRunning = false;
            }
        }

        /// <summary>
        /// Decodes MIDI bytes until the stream ends and hands each control change (status 0xB0 to
        /// 0xBF, controller, value) to padEvent. A control change may omit its status byte when the
        /// one before had the same (running status); real-time bytes may come between any two bytes.
        /// </summary>
        public static void ReadControlChanges(Stream stream)
        {
            int status = 0;
            int controller = -1;
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b >= 0xF8)
                {
                    continue;
                }

                if (b >= 0x80)
                {
                    status = b;
                    controller = -1;
                }
                else if ((status & 0xF0) == 0xB0)
                {
                    if (controller < 0)
                    {
                        controller = b;
                    }
                    else
                    {
                        SkyConnect.staticSkyInterface.skyInterface.padEvent("MPD218", controller, b);
                        controller = -1;
                    }
                }
            }
        }
    }
}
