/*
 * Runs the launcher's work once its borderless window first appears. The window is drawn, then the
 * server address is found and probed. If the server answers, its filedate.ini is fetched into the
 * data folder's temp directory and compared with the stored date. When the stored date sorts
 * lower, the updater is downloaded into the program-data folder and run to its end, and only a
 * successful run copies the server's date into the settings. The main program is then started
 * without waiting, and the window closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MediaEvravelLog;

namespace MediaEvravelStart
{
    /// <summary>
    /// The launcher window: finds the update server, downloads and runs a due update, then starts
    /// the main program.
    /// </summary>
    public class frmStart : Form
    {
        private PictureBox picProgress;
        private PictureBox picTotalProgress;
        private Label lblInfo;

        public frmStart()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.picProgress = new System.Windows.Forms.PictureBox();
            this.picTotalProgress = new System.Windows.Forms.PictureBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // picProgress
            //
            this.picProgress.BackColor = System.Drawing.Color.SteelBlue;
            this.picProgress.Location = new System.Drawing.Point(77, 190);
            this.picProgress.Name = "picProgress";
            this.picProgress.Size = new System.Drawing.Size(0, 8);
            //
            // picTotalProgress
            //
            this.picTotalProgress.BackColor = System.Drawing.Color.SteelBlue;
            this.picTotalProgress.Location = new System.Drawing.Point(77, 210);
            this.picTotalProgress.Name = "picTotalProgress";
            this.picTotalProgress.Size = new System.Drawing.Size(0, 8);
            //
            // lblInfo
            //
            this.lblInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblInfo.Font = new System.Drawing.Font(csInfo.FontName, 9F);
            this.lblInfo.Location = new System.Drawing.Point(77, 160);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(246, 20);
            //
            // frmStart
            //
            this.BackgroundImage = System.Drawing.Image.FromStream(typeof(frmStart).Assembly.GetManifestResourceStream("MediaEvravelStart.frmStart.png"));
            this.ClientSize = this.BackgroundImage.Size;
            this.Controls.Add(this.picProgress);
            this.Controls.Add(this.picTotalProgress);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MediaEvravel";
            this.Load += new System.EventHandler(this.frmStart_Load);
            this.Shown += new System.EventHandler(this.frmStart_Shown);
            this.ResumeLayout(false);
        }

        #endregion

        private void frmStart_Load(object sender, EventArgs e)
        {
            new csModTrans().Trans_FormW(this, csInfo.COLOR1, Width, Height);
        }

        private void frmStart_Shown(object sender, EventArgs e)
        {
            // The work below blocks the window's messages: it is drawn first.
            this.Refresh();
            Application.DoEvents();

            new csServerInfo().Web_User_Detect();
            csNetwork.g_CHK_SiteConnect();
            csLog.writeLog(0, "Server", csInfo.ServerName + " connected: " + csInfo.ConnectServer);

            if (csInfo.ConnectServer)
            {
                string sDateFile = csInfo.DataPath + "\\temp\\filedate.ini";
                csFunctions.createDirectory(csInfo.DataPath + "\\temp");
                // Only the file bar moves for this download, and its result is not used: the check
                // below reads whatever file it leaves.
                csNetwork.download(csInfo.ServerSite + "/filedate.ini", sDateFile, picProgress, null);

                if (csFunctions.User_Update_File_Check("filedate"))
                {
                    csLog.createLogFile(1);
                    csInfo.DownPath = csInfo.ProgramDataDir;
                    // Clears the folder's files before the updater is fetched into it, so the file
                    // run below is the one just downloaded.
                    csFunctions.deleteDirectoryFiles(csInfo.DownPath);

                    string sURL = csInfo.ServerSite + "/MediaEvravelUpdate.exe";
                    string sUpdate = csInfo.DownPath + "\\MediaEvravelUpdate.exe";
                    lblInfo.Text = csFunctions.FormatFileSize(csNetwork.Get_URL_Size(sURL));
                    lblInfo.Refresh();
                    bool bDownload = csNetwork.download(sURL, sUpdate, picProgress, picTotalProgress);
                    csLog.writeLog(1, "Download", sURL + " -> " + sUpdate + " : " + bDownload + " " + csNetwork.User_Download_ErrStr);

                    // The new date is recorded only for an update that was downloaded and run.
                    bool bRun = bDownload && new csProcess().Run_ShellWait(sUpdate, "", true, ProcessWindowStyle.Normal);
                    csLog.writeLog(1, "Run", sUpdate + " : " + bRun);
                    if (bRun)
                    {
                        csINI.SET_INI("userinfo", "filedate", csINI.get_DateIni("dateinfo", "filedate", sDateFile));
                    }
                }
            }

            string sMain = csInfo.AppPath + "\\MediaEvravel.exe";
            // Passing false starts the main program without waiting, so the window closes right
            // after.
            bool bStart = new csProcess().Run_ShellWait(sMain, "", false, ProcessWindowStyle.Normal);
            csLog.writeLog(0, "Run", sMain + " : " + bStart);

            this.Close();
        }
    }
}
