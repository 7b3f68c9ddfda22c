// Stand-in for WMPLib, Windows Media Player on the phone: setting URL plays the file (written to device/sound.log).
using System.IO;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        private string _url;

        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                Microsoft.WindowsMobile.Device.Log("sound.log", (File.Exists(value) ? "play\t" : "missing\t") + value);
            }
        }
    }
}
