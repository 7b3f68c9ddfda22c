// Stand-in for the phone itself: where its state lives (device/ beside the exe), the registry keys a phone has,
// its shell (application windows fill the screen), and the network events (a ring, an incoming SMS) that reach it as files in device/incoming.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Microsoft.WindowsMobile
{
    internal static class Device
    {
        private static readonly object _lock = new object();
        private static System.Threading.Timer _watch;

        internal static event Action<string> CallArrived;
        internal static event Action SmsArrived;

        internal static string Folder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Device).Assembly.Location), "device"); }
        }

        internal static string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        internal static void Log(string name, string line)
        {
            lock (_lock)
                File.AppendAllText(PathOf(name), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + line + "\n", new UTF8Encoding(false));
        }

        /// <summary>Creates the registry keys a phone has, and starts watching device/incoming.</summary>
        internal static void Start()
        {
            lock (_lock)
            {
                if (_watch != null)
                    return;
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\Connections"))
                    if (k.GetSubKeyNames().Length == 0)
                        using (RegistryKey c = k.CreateSubKey("Internet"))
                            c.SetValue("Enabled", 1);
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Planner\Settings"))
                    if (k.GetValue("CacheTime") == null)
                        k.SetValue("CacheTime", 600);
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"System\State\Phone"))
                    if (k.GetValue("Missed Call Count") == null)
                        k.SetValue("Missed Call Count", 0);
                _watch = new System.Threading.Timer(Poll, null, 500, 500);
            }
        }

        private static void Poll(object state)
        {
            try
            {
                Directory.CreateDirectory(PathOf(Path.Combine("incoming", "sms")));
                string call = PathOf(Path.Combine("incoming", "call"));
                if (File.Exists(call))
                {
                    string number = File.ReadAllText(call).Trim();
                    File.Delete(call);
                    if (CallArrived != null)
                        CallArrived(number);
                }
                foreach (string file in Directory.GetFiles(PathOf(Path.Combine("incoming", "sms"))))
                {
                    string[] lines = File.ReadAllLines(file);
                    File.Delete(file);
                    if (lines.Length == 0)
                        continue;
                    MAPIdotnet.SmsStore.Append("inbox", lines[0].Trim(), "", string.Join(" ", lines, 1, lines.Length - 1), true);
                    if (SmsArrived != null)
                        SmsArrived();
                }
            }
            catch (IOException)
            {
            }
        }

        [ThreadStatic]
        private static bool _shell;

        /// <summary>The phone's shell: every application window (one with a menu bar) fills the screen.</summary>
        internal static void Shell()
        {
            if (_shell)
                return;
            _shell = true;
            Application.Idle += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form.Menu != null && form.WindowState == FormWindowState.Normal && form.Bounds != Screen.PrimaryScreen.WorkingArea)
                        form.Bounds = Screen.PrimaryScreen.WorkingArea;
            };
        }

        /// <summary>Runs an event handler on the UI thread, as the phone's notifications do.</summary>
        internal static void OnUiThread(Action action)
        {
            Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (form != null && form.IsHandleCreated)
                form.BeginInvoke(action);
            else
                action();
        }
    }
}
