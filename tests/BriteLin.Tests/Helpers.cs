// Test helpers: a fresh config\ and a fresh copy of the phone (device/) for each test, and one UI thread with a
// message loop on which the program's code runs while the test answers its modal dialogs as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriteLin.Tests
{
    public static class Phone
    {
        public static readonly string ExeDir = Path.GetDirectoryName(typeof(ClassConnection).Assembly.Location);

        public static string Repo
        {
            get
            {
                string dir = ExeDir;
                while (!File.Exists(Path.Combine(dir, "BriteLin.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string Config(string file) { return Path.Combine(ExeDir, "config", file); }
        public static string Device(string file) { return Path.Combine(ExeDir, "device", file); }

        /// <summary>A new phone: no config, the seeded device, the program's state as at start.</summary>
        public static void Reset()
        {
            foreach (string dir in new[] { "config", "device" })
                if (Directory.Exists(Path.Combine(ExeDir, dir)))
                    Directory.Delete(Path.Combine(ExeDir, dir), true);
            Directory.CreateDirectory(Path.Combine(ExeDir, "config"));
            string seed = Path.Combine(Repo, "stubs", "device");
            foreach (string file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(ExeDir, "device", file.Substring(seed.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            ClassConnection.SenderListMsg = new ClassSenderList[0];
            ClassConnection.SenderListMsgLoaded = false;
            ClassConnection.LastSMSLoaded = new DateTime();
            ClassConnection.MultiContacts = new ClassMulticontatto[1];
            ClassConnection.multiContactsLoaded = false;
            ClassConnection.RubricaJack = new ClassContattoJack[1];
            ClassConnection.ElencoServizi = new ClassServizio[100];
            ClassConnection.ElencoServiziDisp = new ClassServizioDisp[5000];
            ClassGlobalClass.LastServiceUsed = null;
            foreach (System.Reflection.PropertyInfo setting in typeof(ClassConnection).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
                if (setting.Name.StartsWith("g") && setting.PropertyType == typeof(string) && setting.CanWrite)
                    setting.SetValue(null, null, null);
            string user, password;
            ClassConnection.GetAccountXML(out user, out password);
        }

        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    public static class Ui
    {
        private static readonly Control _host;
        public static readonly List<string> Messages = new List<string>();

        static Ui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Control host = null;
            Thread thread = new Thread(() =>
            {
                host = new Control();
                host.CreateControl();
                IntPtr handle = host.Handle;
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            _host = host;
        }

        /// <summary>Runs the code on the UI thread and waits for its result.</summary>
        public static T Call<T>(Func<T> code, params object[] answers)
        {
            T result = default(T);
            Run(() => { result = code(); }, answers);
            return result;
        }

        /// <summary>
        /// Runs the code on the UI thread. Each modal window it opens gets the next answer: a text clicks that
        /// button of a message box (its text is kept in Messages), an Action&lt;Form&gt; acts on the window.
        /// </summary>
        public static void Run(Action code, params object[] answers)
        {
            Exception error = null;
            _answerError = null;
            ManualResetEvent done = new ManualResetEvent(false);
            HashSet<Form> seen = new HashSet<Form>(Open());
            _host.BeginInvoke((Action)(() =>
            {
                try { code(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }));
            int next = 0;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while (!done.WaitOne(150) && _answerError == null)
            {
                Assert.True(DateTime.Now < deadline, "timed out; dialogs answered: " + next);
                Form dialog = Open().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f) && f.Name != "SenseAboutBox");
                if (dialog == null)
                    continue;
                seen.Add(dialog);
                Assert.True(next < answers.Length, "unexpected dialog: " + Describe(dialog));
                object answer = answers[next++];
                _host.BeginInvoke((Action)(() => Answer(dialog, answer)));
            }
            if (error != null)
                throw new Exception("the program failed", error);
            if (_answerError != null)
            {
                Exception e = _answerError;
                _answerError = null;
                throw new Exception("answering a dialog failed", e);
            }
            Assert.Equal(answers.Length, next);
        }

        private static List<Form> Open()
        {
            return (List<Form>)_host.Invoke((Func<List<Form>>)(() => Application.OpenForms.Cast<Form>().ToList()));
        }

        private static string Describe(Form dialog)
        {
            return (string)_host.Invoke((Func<string>)(() => dialog.Name + ": " + string.Join(" | ", All(dialog).Select(c => c.Text))));
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control inner in All(c))
                    yield return inner;
            }
        }

        private static Exception _answerError;

        private static void Answer(Form dialog, object answer)
        {
            try { Act(dialog, answer); }
            catch (Exception e) { _answerError = e; }
        }

        private static void Act(Form dialog, object answer)
        {
            Action<Form> act = answer as Action<Form>;
            if (act != null)
            {
                act(dialog);
                return;
            }
            Messages.Add(All(dialog).OfType<Label>().Select(l => l.Text).FirstOrDefault());
            All(dialog).OfType<Button>().First(b => b.Text == (string)answer).PerformClick();
        }
    }
}

namespace BriteLin.Tests
{
    /// <summary>The service's stand-in server on port 80, with a fresh copy of its seeded data.</summary>
    public class Server : IDisposable
    {
        private System.Diagnostics.Process _process;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "britelin-server-" + Guid.NewGuid().ToString("N"));

        public Server() { Start(); }

        private void Start()
        {
            string exe = Path.Combine(Phone.Repo, "stubs", "server", "bin", "Debug", "net48", "BriteLinServer.exe");
            _process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" --port 80 --data \"" + Data + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine();
        }

        public string State(string file) { return File.ReadAllText(Path.Combine(Data, file)); }

        /// <summary>Stops the server, lets the test change its data files, and starts it again on them.</summary>
        public void Restart(Action<string> change)
        {
            _process.Kill();
            _process.WaitForExit();
            change(Data);
            Start();
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            Directory.Delete(Data, true);
        }

        /// <summary>Logs in on the phone as a seeded user, as FormFirstStart does.</summary>
        public static void Login(string user, string password)
        {
            ClassConnection.SetAccount(user, password);
            ClassConnection.gLoginString = "none";
            Assert.Equal("OK", ClassConnection.GetLoginString());
        }
    }

    public static class Forms
    {
        public static void Menu(Form form, string text)
        {
            Find(form.Menu.MenuItems, text).PerformClick();
        }

        private static MenuItem Find(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem item in items)
            {
                if (item.Text == text)
                    return item;
                MenuItem inner = Find(item.MenuItems, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public static StedySoft.SenseSDK.SenseListControl List(Form form)
        {
            return Ui.All(form).OfType<StedySoft.SenseSDK.SenseListControl>().First();
        }

        /// <summary>The rows of the form's list, as the user sees them now.</summary>
        public static List<StedySoft.SenseSDK.SensePanelBase> Rows(Form form)
        {
            StedySoft.SenseSDK.SenseListControl list = List(form);
            return Enumerable.Range(0, list.Count).Select(i => (StedySoft.SenseSDK.SensePanelBase)list[i]).ToList();
        }

        public static string Text(object row)
        {
            foreach (string name in new[] { "PrimaryText", "Text", "LabelText" })
            {
                System.Reflection.PropertyInfo p = row.GetType().GetProperty(name);
                if (p != null && p.PropertyType == typeof(string))
                    return (string)p.GetValue(row, null);
            }
            return null;
        }

        /// <summary>A tap on a row, as the list passes it on: down and up with the row in place.</summary>
        public static void Tap(StedySoft.SenseSDK.SensePanelBase row)
        {
            bool cancelScroll = false;
            row.OnMouseDown(1, 1, ref cancelScroll);
            row.OnMouseUp(1, 1);
        }

        /// <summary>A tap on a row with more settings under it, that the list opens.</summary>
        public static void Open(Form form, string text)
        {
            StedySoft.SenseSDK.SensePanelMoreItem more = Rows(form).OfType<StedySoft.SenseSDK.SensePanelMoreItem>().First(m => m.PrimaryText == text);
            MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, 1, more.ClientRectangle.Top + 1, 0);
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(List(form), new object[] { at });
        }

        public static void Tap(Form form, string text)
        {
            Tap(Rows(form).First(r => (Text(r) ?? "").StartsWith(text)));
        }

        /// <summary>The user picks an entry of the n-th drop-down of the form.</summary>
        public static void Choose(Form form, int index, string text)
        {
            ComboBox combo = Ui.All(form).OfType<ComboBox>().ElementAt(index);
            combo.SelectedIndex = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(text);
        }

        /// <summary>A tap on a message that opens its pop-up menu, then the menu item the user picks.</summary>
        public static void Popup(Form form, StedySoft.SenseSDK.SensePanelBase row, string menuField, string item)
        {
            System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 300 };
            close.Tick += delegate
            {
                close.Stop();
                System.Diagnostics.Process.Start("xdotool", "mousemove 479 0 click 1").WaitForExit();
            };
            close.Start();
            Tap(row);
            ContextMenu menu = (ContextMenu)form.GetType().GetField(menuField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            Find(menu.MenuItems, item).PerformClick();
        }

        /// <summary>Once the condition holds (checked on the UI thread while the form runs), does the rest.</summary>
        public static void When(Func<bool> condition, Action then)
        {
            System.Windows.Forms.Timer wait = new System.Windows.Forms.Timer { Interval = 200 };
            wait.Tick += delegate
            {
                if (!condition())
                    return;
                wait.Stop();
                then();
            };
            wait.Start();
        }

        /// <summary>The user opens the phone's soft keyboard, with no row focused, and closes it again.</summary>
        public static void Keyboard(Form form)
        {
            Microsoft.WindowsCE.Forms.InputPanel keyboard = (Microsoft.WindowsCE.Forms.InputPanel)form.GetType()
                .GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .First(f => f.FieldType == typeof(Microsoft.WindowsCE.Forms.InputPanel)).GetValue(form);
            keyboard.Enabled = true;
            keyboard.Enabled = false;
        }

        /// <summary>Types into the n-th text box of the form's list.</summary>
        public static void Type(Form form, int index, string text)
        {
            Ui.All(form).OfType<TextBox>().ElementAt(index).Text = text;
        }
    }
}
