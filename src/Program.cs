/*
 * Runs the Windows Forms message loop on a new MainForm, and shows any exception that escapes the
 * loop in a message box rather than leaving it unhandled.
 */
using System;
using System.Windows.Forms;

namespace UDP_Tester
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new MainForm());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unknown Error", MessageBoxButtons.OK);
            }
        }
    }
}
