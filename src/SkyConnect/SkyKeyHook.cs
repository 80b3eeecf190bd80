using System;
using System.Threading;
using CalroTra;

namespace SkyConnect
{
    /// <summary>
    /// Hands the knob's keys, F13 to F23, to the simulator interface. Here they are read from the
    /// program's console, one press each; F22 and F23 are the knob button's down and up, so their
    /// time apart is how long the button was held.
    /// </summary>
    public class SkyKeyHook
    {
        private Thread keyThread;
        private volatile bool _shouldStop;

        public void Start()
        {
            if (Console.IsInputRedirected)
            {
                SkScLogger.Log("Console input is redirected, knob keys are not read.", "INFO");
                return;
            }

            _shouldStop = false;
            keyThread = new Thread(ReadKeys);
            keyThread.IsBackground = true;
            keyThread.Name = "SkyKeyHook_Thread";
            keyThread.Start();
        }

        public void Stop()
        {
            _shouldStop = true;
            keyThread?.Join();
        }

        // Polls so that Stop ends the thread within one sleep.
        private void ReadKeys()
        {
            while (!_shouldStop)
            {
                if (!Console.KeyAvailable)
                {
                    Thread.Sleep(20);
                    continue;
                }

                ConsoleKeyInfo info = Console.ReadKey(true);
                ConsoleKey key = info.Key;
                // xterm-like terminals send F13 to F24 as Shift+F1 to Shift+F12.
                if (info.Modifiers == ConsoleModifiers.Shift && key >= ConsoleKey.F1 && key <= ConsoleKey.F12)
                {
                    key += 12;
                }
                if (key >= ConsoleKey.F13 && key <= ConsoleKey.F23)
                {
                    try
                    {
                        staticSkyInterface.skyInterface.keyHookEvent(key);
                    }
                    catch (Exception e)
                    {
                        SkScLogger.LogException(e, "SkyKeyHook", "ERROR");
                    }
                }
            }
        }
    }
}
