using System;
using System.Runtime.InteropServices;

namespace WinCE
{
  public class Win32
  {
    [DllImport("coredll.dll")]
    public static extern IntPtr GetCapture();

    [DllImport("coredll.dll")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);
  }
}
