/*
 * Finds Knobster devices through native libknobster calls. Start launches a background thread that
 * connects to the first device found and polls it every 10 ms. The thread turns dial and button
 * events into ConsoleKey codes and raises them through OnKnobsterEvent on that thread. Stop sets
 * _shouldStop and waits for the thread to set _threadStop, then joins it. The loop also ends by
 * itself when the device reports a transfer or no-response error.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CalroTra
{
    /// <summary>
    /// Members take the implicit values 0 to 11 in declaration order, and libknobster_poll's result
    /// is read as these values, so reordering them changes how every native result is interpreted.
    /// </summary>
    public enum KnobsterEvent
    {
        KNOBSTER_EVENT_NOT_CONNECTED,
        KNOBSTER_EVENT_INITIALIZING,
        KNOBSTER_EVENT_CHANNEL,
        KNOBSTER_EVENT_ERROR_NO_RESPONSE,
        KNOBSTER_EVENT_ERROR_TRANSFER,
        KNOBSTER_EVENT_NO_EVENT,
        KNOBSTER_EVENT_DIAL_MINOR_CW,
        KNOBSTER_EVENT_DIAL_MINOR_CCW,
        KNOBSTER_EVENT_DIAL_MAJOR_CW,
        KNOBSTER_EVENT_DIAL_MAJOR_CCW,
        KNOBSTER_EVENT_BUTTON_PRESSED,
        KNOBSTER_EVENT_BUTTON_RELEASED
    };

    public class NetKnobster
    {
        protected Thread mainThread;
        /// <summary>
        /// Set by Stop and checked by the polling loop on each pass, so the loop ends within about
        /// one poll plus 10 ms.
        /// </summary>
        protected bool _shouldStop;
        /// <summary>
        /// Cleared when ProcessThread begins and set as its last step; Stop waits on it before
        /// joining.
        /// </summary>
        protected bool _threadStop;
        protected bool _asConsole;

        protected object _lock = new Object();
        
        public int KnobsterLongPress = 500;

        /// <summary>
        /// The code treats the return as the number of devices found and reads handles from the
        /// array passed in, so len must not exceed that array's length.
        /// </summary>
        [DllImport("libknobster.dll")]
        public static extern Int32 libknobster_scan(UIntPtr[] knobster_list, Int32 len);

        [DllImport("libknobster.dll")]
        public static extern Int32 libknobster_connect(UIntPtr knobster);

        [DllImport("libknobster.dll")]
        public static extern Int32 libknobster_disconnect(UIntPtr knobster);


        [DllImport("libknobster.dll")]
        public static extern KnobsterEvent libknobster_poll(UIntPtr knobster);

        [DllImport("libknobster.dll")]
        public static extern Byte libknobster_get_channel(UIntPtr knobster);

        [DllImport("libknobster.dll")]
        public static extern void libknobster_close(UIntPtr knobster);

        /// <summary>
        /// Each read rescans into a fresh 8-slot buffer and discards the handles, so only the count
        /// survives.
        /// </summary>
        public int knobstersCount
        {
            get
            {
                UIntPtr[] knobsterHandles = new UIntPtr[8];
                return libknobster_scan(knobsterHandles, 8);               
            }
        }
        public bool knobstersExist
        {
            get
            {
                return (knobstersCount>0);
            }
        }

        /// <summary>
        /// Raised on the polling thread with an int ConsoleKey code, so handlers run on that
        /// thread, not the caller's.
        /// </summary>
        public event EventHandler<int> OnKnobsterEvent;

        #region Init and Exit
        public void Start()
        {
            // With no device, no thread is created and mainThread stays null, so a later Stop only
            // sets _threadStop.
            if (knobstersExist)
            {
                // Reset here so Start can run again after an earlier Stop.
                _shouldStop = false;
                mainThread = new Thread(ProcessThread);
                mainThread.Priority = ThreadPriority.Normal;
                mainThread.Name = "NetKnobster_Thread";
                mainThread.Start(0);
            }
            else
            {
                SkScLogger.Log("No Knobsters found. Knobster thread canceled.", "INFO");
            }
        }

        #endregion
        private void ProcessThread(object device)
        {
            Console.WriteLine("NetKnobster thread for " + mainThread.Name + "...");
            _threadStop = false;

            SkScLogger.Log("Checking if Knobster is installed...", "INFO");
            UIntPtr[] knobsterHandles = new UIntPtr[8];
            // Scans again rather than reusing Start's check, so a device removed in between leads
            // to the no-device log.
            int knobsters = libknobster_scan(knobsterHandles, 8);
            SkScLogger.Log("Installed Knobsters: " + knobsters, "INFO");

            if (knobsters > 0)
            {
                // Only the first handle is used; any other devices found are ignored.
                UIntPtr knobsterHandle = knobsterHandles[0];
                // A return of 0 is taken as a successful connect.
                if (libknobster_connect(knobsterHandle) == 0)
                {
                    SkScLogger.Log("Connecting to first Knobster we found...", "INFO");
                    while (knobsterHandle.ToUInt64() > 0 && !_shouldStop)
                    {
                        switch (libknobster_poll(knobsterHandle))
                        {
                            case KnobsterEvent.KNOBSTER_EVENT_ERROR_NO_RESPONSE:
                            case KnobsterEvent.KNOBSTER_EVENT_ERROR_TRANSFER:
                                SkScLogger.Log("Knobster connection lost", "INFO");
                                // Closing and zeroing the handle makes the loop condition false,
                                // ending polling after this pass.
                                libknobster_close(knobsterHandle);
                                knobsterHandle = UIntPtr.Zero;
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_CHANNEL:
                                SkScLogger.Log("Knobster channel is " + libknobster_get_channel(knobsterHandle), "INFO");
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_BUTTON_PRESSED:
                                // Press maps to F22 and release to F23; no long-press timing is
                                // derived here.
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F22);
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_BUTTON_RELEASED:
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F23);
                                break;
                            // Minor and major turns map to F17 (minor CW), F18 (minor CCW), F19
                            // (major CW) and F20 (major CCW).
                            case KnobsterEvent.KNOBSTER_EVENT_DIAL_MINOR_CW:
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F17);
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_DIAL_MINOR_CCW:
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F18);
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_DIAL_MAJOR_CW:
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F19);
                                break;
                            case KnobsterEvent.KNOBSTER_EVENT_DIAL_MAJOR_CCW:
                                OnKnobsterEvent?.Invoke(this, (int)ConsoleKey.F20);
                                break;
                            // NO_EVENT, NOT_CONNECTED, INITIALIZING and CHANNEL-free states land
                            // here and raise nothing.
                            default:
                                break;
                        }
                        Thread.Sleep(10);
                    }
                }
                else
                {
                    SkScLogger.Log("Failed to connect to Knobster", "INFO");
                }

                // Exceptions from close are swallowed so the thread still reaches the exit log and
                // sets _threadStop.
                try
                {
                    libknobster_close(knobsterHandle);
                }
                catch { }

                SkScLogger.Log("Process finished. Knobster disconnected", "INFO");
            }
            else
            {
                SkScLogger.Log("No Knobsters where found to connect to", "INFO");
            }

            Console.WriteLine("NetKnobster exiting " + mainThread.Name + "...");

            _threadStop = true;
            
        }

        /// <summary>
        /// Checks _threadStop once per second for up to 11 passes (count 0 to 10), then Join waits
        /// with no limit. For example, a thread that finishes in 2.5 s costs three sleeps before
        /// Join returns.
        /// </summary>
        public void Stop()
        {
            if (mainThread != null)
            {
                _shouldStop = true;
                int count = 0;
                while (!_threadStop && count <= 10)
                {
                    count++;
                    if (!_threadStop)
                    {
                        Thread.Sleep(1000);
                    }
                }

                mainThread.Join();
            }
            // Set even when no thread was started, leaving the flag in the finished state.
            _threadStop = true;
        }

    }
}
