// Stand-in for WMPLib (Windows Media Player over COM, not available here): plays no sound; keeps
// the URL, the play state and the volume, and raises StatusChange whenever the play state changes.
namespace WMPLib
{
    // The numbers are those of Windows Media Player's own play states, since the browser receives
    // them as sim/music_status.
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    public class WindowsMediaPlayer
    {
        public string URL { get; set; } = "";
        public WMPPlayState playState { get; private set; }
        public WMPControls controls { get; }
        public WMPSettings settings { get; } = new WMPSettings();

        public event _WMPOCXEvents_StatusChangeEventHandler StatusChange;

        public WindowsMediaPlayer()
        {
            controls = new WMPControls(this);
        }

        internal void SetPlayState(WMPPlayState state)
        {
            if (playState != state)
            {
                playState = state;
                StatusChange?.Invoke();
            }
        }
    }

    public class WMPControls
    {
        private readonly WindowsMediaPlayer player;

        internal WMPControls(WindowsMediaPlayer player)
        {
            this.player = player;
        }

        public void play()
        {
            player.SetPlayState(WMPPlayState.wmppsPlaying);
        }

        public void pause()
        {
            player.SetPlayState(WMPPlayState.wmppsPaused);
        }

        public void stop()
        {
            player.SetPlayState(WMPPlayState.wmppsStopped);
        }
    }

    public class WMPSettings
    {
        public int volume { get; set; }
    }
}
