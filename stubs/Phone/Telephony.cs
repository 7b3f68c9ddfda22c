// Stand-in for Microsoft.WindowsMobile.Telephony: the phone dials; the call is written to device/calls.log.
namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string phoneNumber, bool showPrompt)
        {
            Device.Log("calls.log", "out\t" + phoneNumber);
        }
    }
}
