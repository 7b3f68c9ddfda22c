using System.Runtime.InteropServices;

namespace BriteLin
{
    public static class MyRef
    {
        [DllImport("coredll.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
    }
}
