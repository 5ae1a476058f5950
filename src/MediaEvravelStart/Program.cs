using System;
using System.Windows.Forms;
using MediaEvravelLog;

namespace MediaEvravelStart
{
    static class Program
    {
        /// <summary>
        /// Sets the launcher's folders, opens the start log and shows the launcher window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            csInfo.AppPath = Application.StartupPath;
            csInfo.DataPath = csInfo.AppPath;
            csGlobalProperty.LogPath = csInfo.UserApplicationDir + "\\Log";
            csLog.writeSystemInfo(0, "OS", Environment.OSVersion.VersionString);

            Application.Run(new frmStart());
        }
    }
}
