// Stand-in for Microsoft.WindowsMobile.Status: the phone's call state. A number written to device/incoming/call rings
// the phone: PhoneIncomingCall goes to 1, then, unanswered, back to 0, and the missed-call count goes up.
using System;
using System.Threading;
using Microsoft.Win32;

namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        PhoneIncomingCall,
        PhoneCallTalking
    }

    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; private set; }
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class SystemState
    {
        private static string _lastCaller;
        private readonly SystemProperty _property;

        public event ChangeEventHandler Changed;

        public SystemState(SystemProperty property)
        {
            _property = property;
            Device.Start();
            if (property == SystemProperty.PhoneIncomingCall)
                Device.CallArrived += Ring;
        }

        public static string PhoneLastIncomingCallerNumber { get { return _lastCaller; } }

        private void Ring(string number)
        {
            _lastCaller = number;
            Device.Log("calls.log", "in\t" + number);
            Device.OnUiThread(delegate { Raise(1); });
            Thread.Sleep(1000);
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"System\State\Phone"))
                k.SetValue("Missed Call Count", (int)(k.GetValue("Missed Call Count") ?? 0) + 1);
            Device.OnUiThread(delegate { Raise(0); });
        }

        private void Raise(int value)
        {
            if (Changed != null)
                Changed(this, new ChangeEventArgs(value));
        }
    }
}
