using System.Reflection;
using CalroTra.Models;
using SkyConnect;

namespace CalroTra.Tests
{
    // The test process's own simulator interface, connected to the simulator stand-in as the program's is: the
    // knob keys come from a terminal and the pads from a MIDI port, neither of which the started program has,
    // so their handling is driven in-process where the program joins it (keyHookEvent, the Knobster event,
    // SkScPadsCore.ReadControlChanges) and seen in the functions' values.
    public class InProcessSimulator : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calrotra-input-" + Guid.NewGuid().ToString("N"));

        public InProcessSimulator()
        {
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(ServerFixture.ProjectFolder, "Data", "jalralor_master.db"), Path.Combine(folder, "jalralor.db"));
            aviatorContext.database_path = Path.Combine(folder, "jalralor.db");
            CalroTra.SkScLogger.log_path = Path.Combine(folder, "log.txt");
            staticSkyInterface.skyInterface.Start();
            var until = DateTime.Now.AddSeconds(30);
            while (!(staticSkyInterface.skyInterface.IsConnected && InputTests.Heading() > 0) && DateTime.Now < until)
            {
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            staticSkyInterface.skyInterface.Stop();
            try { Directory.Delete(folder, true); } catch { }
        }
    }

    // Issue 8: knob keys, Knobster and MIDI pads.
    [Collection("server")]
    public class InputTests : IClassFixture<InProcessSimulator>
    {
        private static readonly SkyInterface sky = staticSkyInterface.skyInterface;
        private readonly ServerFixture server;

        public InputTests(ServerFixture server, InProcessSimulator simulator)
        {
            this.server = server;
            sky.setActiveFunction("", "test");
        }

        public static double Heading()
        {
            var value = sky.GetFunctionValue("autopilot/heading_selected");
            return value == "" ? 0 : double.Parse(value);
        }

        private static int Count(string function)
        {
            return int.Parse(sky.GetFunctionValue(function));
        }

        private static void WaitForHeading(double expected)
        {
            var until = DateTime.Now.AddSeconds(5);
            while (Heading() != expected && DateTime.Now < until)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(expected, Heading());
        }

        [Fact]
        public void KnobKeysTurnTheActiveFunctionAndCount()
        {
            sky.setActiveFunction("autopilot/heading_selected", "test");
            var heading = Heading();
            var count = Count("knob/knob_count");
            var clockwise = Count("knob/clockwise");
            var counterclockwise = Count("knob/counterclockwise");
            sky.keyHookEvent(ConsoleKey.F17);
            WaitForHeading(heading + 1);
            sky.keyHookEvent(ConsoleKey.F18);
            WaitForHeading(heading);
            Assert.Equal(clockwise + 1, Count("knob/clockwise"));
            Assert.Equal(counterclockwise + 1, Count("knob/counterclockwise"));
            Assert.Equal(count + 2, Count("knob/knob_count"));
        }

        // keyHookStart also starts the Knobster; with no libknobster here its event is raised by hand.
        [Fact]
        public void KnobsterEventCodeReachesKeyHookEventAsItsKey()
        {
            staticSkyInterface.skyKeyHook = new SkyKeyHook();
            staticSkyInterface.keyHookStart();
            try
            {
                var knobster = typeof(staticSkyInterface).GetField("netKnobster", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var handler = (EventHandler<int>)typeof(CalroTra.NetKnobster).GetField("OnKnobsterEvent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(knobster);
                var pressed = Count("knob/press_counterclockwise");
                handler(knobster, 0x83);
                Assert.Equal(pressed + 1, Count("knob/press_counterclockwise"));
            }
            finally
            {
                staticSkyInterface.keyHookStop();
                staticSkyInterface.skyKeyHook = null;
            }
        }

        // The knob button's down (F22) and up (F23): held longer than 500 ms it is a long press.
        [Theory]
        [InlineData(0, "knob/press", "knob/press_long")]
        [InlineData(600, "knob/press_long", "knob/press")]
        public void KnobButtonHeldLongerThan500MsIsALongPress(int milliseconds, string counted, string other)
        {
            var before = Count(counted);
            var unchanged = Count(other);
            sky.keyHookEvent(ConsoleKey.F22);
            Thread.Sleep(milliseconds);
            sky.keyHookEvent(ConsoleKey.F23);
            Assert.Equal(before + 1, Count(counted));
            Assert.Equal(unchanged, Count(other));
        }

        // Controller 1 (the heading): 127 down, any other value up. Running status, real-time bytes between
        // data bytes, any channel, and other messages skipped.
        [Theory]
        [InlineData(new byte[] { 0xB0, 1, 127 }, -1)]
        [InlineData(new byte[] { 0xB0, 1, 64 }, 1)]
        [InlineData(new byte[] { 0xB3, 1, 127, 0xF8, 1, 0xFE, 127 }, -2)]
        [InlineData(new byte[] { 0x90, 1, 127, 0xB0, 1, 1 }, 1)]
        public void PadControlChangesTurnTheHeading(byte[] midi, int turn)
        {
            var heading = Heading();
            CalroTra.SkScPadsCore.ReadControlChanges(new MemoryStream(midi));
            WaitForHeading(heading + turn);
        }

        // Controller 2 (the OBS) of an interface whose functions are not registered, as while not connected: dropped.
        [Fact]
        public void PadObsWithNoFunctionsIsDropped()
        {
            new SkyInterface().padEvent("MPD218", 2, 127);
        }

        [Fact]
        public void StartLogsNoKnobLibraryAndNoMidiPortAndRunsOn()
        {
            var log = server.WaitFor("self-test returned: OK", TimeSpan.FromSeconds(30));
            Assert.Contains("Knobster library libknobster not found", log);
            Assert.Contains("No MPD218 MIDI port found", log);
            Assert.Contains("Console input is redirected, knob keys are not read.", log);
        }
    }
}
