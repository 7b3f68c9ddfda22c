using System;
using System.Windows.Forms;
using BriteLin;
namespace TelsaRa
{
    /// <summary>
    /// Contains the main entry point of your SmartPhone application.
    /// </summary>
    public class StartUp
    {
        public static void Main()
        {
            try
            {
                // Blocks until FormMain closes; only OutOfMemoryException is caught, so other
                // exceptions still propagate.
                Application.Run(new FormMain());
            }
            catch (System.OutOfMemoryException)
            {
                // The message loop has already ended, so the user must restart.
                MessageBox.Show("Non è piu disponibile memoria per continuare ad eseguire BriteLin, riavviare il programma.");
                Application.Exit();
            }
        }
    } 
}
