/*
 * Starts external programs, checks for running processes by name, raises a named process's main
 * window, and changes a file's owner and permissions. Every method works only from its arguments.
 * Each one catches failures itself and reports them through its bool result, or does not report
 * them at all. setTopmost and executeFileRightChange always return true.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.Runtime.InteropServices;
namespace MediaEvravelStart
{
    class csProcess
    {
        private const int LWA_COLORKEY = 0x00000001;
        private const int LWA_ALPHA = 0x00000002;

        /// <summary>
        /// -20 selects the extended window style slot for GetWindowLong and SetWindowLong.
        /// </summary>
        private static int GWL_EXSTYLE = -20;
        private static int WS_EX_LAYERED = 0x00080000;

        /// <summary>
        /// HWND_TOPMOST (-1) and HWND_NOTOPMOST (-2) are the insert-after values that SetWindowPos
        /// uses to change a window's z-order band.
        /// </summary>
        static int HWND_NOTOPMOST = -2;
        static int HWND_TOPMOST = -1;
        static int HWND_TOP = 0;
        /// <summary>
        /// Combining SWP_NOMOVE and SWP_NOSIZE makes SetWindowPos ignore the coordinates and size
        /// passed to it.
        /// </summary>
        const UInt32 SWP_NOMOVE = 0x0002;
        const UInt32 SWP_NOSIZE = 0x0001;

        [DllImport("user32", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")][return:MarshalAs(UnmanagedType.Bool)]
        static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, UInt32 uFlags);

        [DllImport("user32", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// hwnd
        /// </summary>
        IntPtr hwnd = IntPtr.Zero;



        /// <summary>
        /// 执行一个程序
        /// </summary>
        /// <param name="sPath">程序文件位置</param>
        /// <param name="sSilent">程序参数</param>
        /// <param name="bWait">是否等待程序结束再返回</param>
        /// <param name="oPWStyle">窗口位置</param>
        /// <returns></returns>
        public bool Run_ShellWait(string sPath, string sSilent, bool bWait, ProcessWindowStyle oPWStyle)
        {
            // The result stays false when the file does not exist. False therefore means either a
            // missing file or an exception, such as a null sSilent reaching Trim.
            bool b_Result = false;
            try
            {
                Process poTmp = new Process();
                if (System.IO.File.Exists(sPath))
                {
                    poTmp.StartInfo.FileName = sPath;

                    if (sSilent.Trim() != "")
                    {
                        poTmp.StartInfo.Arguments = " " + sSilent;
                    }
                    poTmp.StartInfo.WindowStyle = oPWStyle;
                    poTmp.Start();
                    if (bWait == true)
                    {
                        // Polls every 500 ms and pumps the calling thread's message queue, so a UI
                        // caller stays responsive while it waits. Events can run re-entrantly
                        // during this wait.
                        while (poTmp.HasExited == false)
                        {
                            Thread.Sleep(500);
                            Application.DoEvents();
                        }
                    }
                    b_Result = true;
                }
                // Close frees this Process component but leaves the started program running.
                poTmp.Close();
            }
            catch (System.Exception)
            {
                b_Result = false;
            }
            return b_Result;
        }


        /// <summary>
        /// 根据程序名称，判断判断进程是否存在
        /// </summary>
        /// <param name="sPName">程序名称</param>
        /// <returns></returns>
        public bool Find_ProcessByName(string sPName)
        {
            bool b_Ret = false;
            // GetProcessesByName matches the process name without the ".exe" extension.
            if (Process.GetProcessesByName(sPName).Length >= 1)
            {
                b_Ret = true;
            }
            return b_Ret;
        }



        #region "Api"
        /// <summary>
        /// 设置指定进程名的程序为TOPMOST
        /// </summary>
        /// <param name="sPName"></param>
        /// <returns></returns>
        public bool setTopmost(string sPName)
        {
            try
            {
                Process[] asTopMostProcessList = Process.GetProcessesByName(sPName);
                int extendedStyle;
                foreach (Process oTmp in asTopMostProcessList)
                {
                    // Processes that have no main window report a zero handle and are skipped.
                    if (oTmp.MainWindowHandle != IntPtr.Zero)
                    {
                        extendedStyle = GetWindowLong(oTmp.MainWindowHandle, GWL_EXSTYLE);
                        SetWindowLong(oTmp.MainWindowHandle, GWL_EXSTYLE, extendedStyle);
                        // Making the window topmost and then immediately not topmost brings it to
                        // the front without pinning it above other windows.
                        SetWindowPos(oTmp.MainWindowHandle, HWND_TOPMOST, 0, 0, 10, 10, SWP_NOMOVE | SWP_NOSIZE);
                        SetWindowPos(oTmp.MainWindowHandle, HWND_NOTOPMOST, 0, 0, 10, 10, SWP_NOMOVE | SWP_NOSIZE);
                        // Only the first matching process that has a main window is handled.
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Returns true even when no process matched or an exception was swallowed.
            return true;
        }
        #endregion

        /// <summary>
        /// Takes ownership of an existing file, then grants Everyone read and write access.
        /// Failures are not reported, because the method always returns true.
        /// </summary>
        public bool executeFileRightChange(string strPath)
        {
            try
            {

                if (System.IO.File.Exists(strPath))
                {
                    Process pp = new Process();
                    // The path is quoted so that paths containing spaces reach takeown as a single
                    // argument.
                    pp.StartInfo.FileName = "takeown.exe";
                    pp.StartInfo.Arguments = "/f \"" + strPath + "\"";
                    pp.StartInfo.UseShellExecute = false;
                    pp.StartInfo.CreateNoWindow = true;
                    pp.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pp.Start();
                    // Waiting here ensures the ownership change has finished, and the exit code
                    // decides whether icacls runs at all.
                    pp.WaitForExit();
                    if (pp.ExitCode == 0)
                    {
                        Process pAcl = new Process();
                        pAcl.StartInfo.FileName = "icacls.exe";
                        pAcl.StartInfo.Arguments = "\"" + strPath + "\" /grant everyone:(R,W)";
                        pAcl.StartInfo.UseShellExecute = false;
                        pAcl.StartInfo.CreateNoWindow = true;
                        pAcl.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        pAcl.Start();
                        // icacls is not waited for, so the method can return before the permission
                        // change completes.
                        pAcl.Close();
                    }
                    pp.Close();
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
    }
}
