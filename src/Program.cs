/*
 * Starts the updater by running the UpdateStatus form as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace DoctorHubUpdater
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new UpdateStatus());
        }
    }
}
