/*
 * Declares a P/Invoke binding to keybd_event in coredll.dll, letting managed code synthesize key
 * presses.
 */
using System.Runtime.InteropServices;

namespace BriteLin
{
    public static class ClassKeyboard
    {
        [DllImport("coredll.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
    }
}
