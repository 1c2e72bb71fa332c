using System;
using System.Windows.Forms;

namespace telraRen.Soft_Update {
    static class Program {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            // Must run before any window is created; WinForms throws once one exists.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SoftwareUpdater.UpdateForm());
        }
    }
}
