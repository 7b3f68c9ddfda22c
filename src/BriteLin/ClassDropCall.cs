namespace BriteLin
{
    public static class ClassDropCall
    {
        private const byte VK_TEND = 0x73; // tasto di fine chiamata
        private const int KEYEVENTF_KEYUP = 2;

        /// <summary>Chiude la chiamata in arrivo premendo il tasto di fine chiamata</summary>
        public static void Drop()
        {
            ClassKeyboard.keybd_event(VK_TEND, 0, 0, 0);
            ClassKeyboard.keybd_event(VK_TEND, 0, KEYEVENTF_KEYUP, 0);
        }
    }
}
