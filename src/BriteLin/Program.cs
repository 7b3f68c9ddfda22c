using System;
using System.Windows.Forms;
using TelsaRa;

namespace BriteLin
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // All startup is delegated; this method only sets the multithreaded apartment model.
            StartUp.Main();
        }
    }
}
