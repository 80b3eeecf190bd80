/*
 * Wraps one Windows Media Player COM object whose volume the constructor sets to 100, with each
 * method passing a single playback or volume command to the player's controls or settings. Callers
 * start playback from a URL and then pause, resume, toggle or stop it, read the play state as an
 * int, or subscribe to status changes.
 */
using System;
using System.Runtime.InteropServices;

namespace SkyMediaPlayer
{
   public class SkyPlayer
    {
        #region 对象定义

        /// <summary>
        /// Creates the COM player from its class ID when the instance is constructed, using the
        /// interop type instead if the class lookup yields null.
        /// </summary>
        public WMPLib.WindowsMediaPlayer player = (WMPLib.WindowsMediaPlayer)Activator.CreateInstance(
          Marshal.GetTypeFromCLSID(new Guid("6bf52a52-394a-11d3-b153-00c04f79faa6")) ?? typeof(WMPLib.WindowsMediaPlayer));
        //得到状态
        public int playState 
        {
            get { return (int)player.playState; }
        }

        #endregion


        /// <summary>
        /// 初始化播放器，默认音量最大
        /// </summary>
        public SkyPlayer()
        {
            //设置音量为最大，保证音乐能听见
            player.settings.volume = 100;
        }

        /// <summary>
        /// 从url开始播放音乐
        /// </summary>
        /// <param name="url">歌曲地址</param>
        public void PlayMusicFromURL(string url)
        {
            player.URL = url;
            player.controls.play();
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void PlayerStop()
        {
            player.controls.stop();
        }

        /// <summary>
        /// 音乐暂停
        /// </summary>
        public void PlayerPause()
        {
            player.controls.pause();
        }
        /// <summary>
        /// 播放暂停转换
        /// </summary>
        public void PlayerToggle()
        {
            // Only the playing state pauses, and every other state, such as paused or stopped,
            // calls play.
            if (player.playState == WMPLib.WMPPlayState.wmppsPlaying)
            {
                player.controls.pause();
            }
            else
            {
                player.controls.play();
            }
        }

        /// <summary>
        /// 从暂停开始播放
        /// </summary>
        public void PlayerPlay()
        {
            player.controls.play();
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="volume">音量大小</param >
        public void SetPlayerVolume(int volume)
        {
            player.settings.volume = volume;

        }

        /// <summary>
        /// Each call adds another handler, so registering the same handler twice makes it run twice
        /// per change.
        /// </summary>
        public void setStatusChangeEvent(WMPLib._WMPOCXEvents_StatusChangeEventHandler handler)
        {
            player.StatusChange += handler;
        }

    }
}
