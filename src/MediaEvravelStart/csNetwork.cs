/*
 * Checks whether the update server is reachable and downloads files from it over HTTP.
 * g_CHK_SiteConnect starts a background request for check.dat and stores the outcome in
 * csInfo.ConnectServer. download asks for the file size first, then streams the body to disk in
 * chunks while stretching two optional progress bars. Static fields carry state between calls:
 * iSelectButton set to -1 cancels a running download at its next check, bDone is set to true on
 * exit and User_Download_ErrStr holds the last error message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using MediaEvravelLog;

namespace MediaEvravelStart
{
	public class csNetwork
	{

        const int BUFFERSIZE = 7000;
        const int OFFSET = 0;
        public bool g_lsStopDownload = false;
        public static int iSelectButton;
        public static bool bDone = false;
        public static string User_Download_ErrStr;

        public static void g_CHK_SiteConnect()
        {
            try
            {
                string sSite;
                Microsoft.VisualBasic.Devices.Network Net = new Microsoft.VisualBasic.Devices.Network();
                sSite = csInfo.ServerName + "/check.dat";
                // With no network available, the server is marked unreachable without sending any
                // request.
                if (Net.IsAvailable)
                {
                    System.ComponentModel.BackgroundWorker backWorker = new System.ComponentModel.BackgroundWorker();
                    backWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backWorker_DoWork);
                    backWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backWorker_RunWorkerCompleted);
                    backWorker.RunWorkerAsync(sSite);
                    // Polls at most 30 times at 100 ms, about three seconds, then returns. The
                    // worker writes csInfo.ConnectServer when its request ends, so a slow answer
                    // can land after this method returns, and an immediate read may see the
                    // earlier value.
                    for (int n = 0; n < 30; n++)
                    {
                        if (!backWorker.IsBusy)
                            break;
                        System.Threading.Thread.Sleep(100);
                    }

                    try
                    {
                        if (backWorker.IsBusy == true)
                            backWorker.Dispose();
                    }
                    catch (Exception exp)
                    {
                    }
                }
                else
                {
                    csInfo.ConnectServer = false;
                }
            }
            catch (Exception exp)
            {
                csInfo.ConnectServer = false;
            }
        }
        private static void backWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a pool thread, and the argument is the URL passed to RunWorkerAsync. Only a 200
        /// status counts as reachable. Any exception, including the one GetResponse throws for
        /// error statuses, gives false.
        /// </summary>
        private static void backWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool bPingOk = false;

            try 
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(e.Argument.ToString());
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();                
                if (response.StatusCode == HttpStatusCode.OK)
                    bPingOk = true;               
                else
                    bPingOk = false;               
                response.Close();

            }
            catch(Exception exp)
            {
                bPingOk = false;
            }

            csInfo.ConnectServer = bPingOk;
        }

		public static bool download(string sURL, string sTarget, PictureBox picProgress, PictureBox picTotalProgress)
		{
            HttpWebRequest HttpReq;
			HttpWebResponse HttpRes=null;
			Stream ReadStream = Stream.Null;
            FileStream fs = null;
            double nDownloadSize =0;
            double iFileSize;

            // Cleared up front so the result reflects only this call. Get_URL_Size writes its
            // error here too, so a failed size query makes the method return false.
            User_Download_ErrStr = "";
            try
            {
                if (iSelectButton == -1)
                {
                    goto lbl_Leave;
                }
                
                // The size comes from a separate request: 0 on error and -1 when the server sends
                // no Content-Length. In both cases the body is never requested and the target
                // stays an empty file.
                iFileSize = Get_URL_Size(sURL);
                
                if (File.Exists(sTarget))
                {
                    File.SetAttributes(sTarget, FileAttributes.Normal);
                    File.Delete(sTarget);
                }

                // The target is recreated empty and reopened below, so data from an earlier file
                // never mixes with the new download.
                Stream s = System.IO.File.Create(sTarget);
                s.Close();

                long start = 0;

                int readed;

                nDownloadSize = 0;

                if (iSelectButton == -1)
                {
                    goto lbl_Leave;
                }

                if (iFileSize > nDownloadSize)
                {
                    HttpReq = (HttpWebRequest)WebRequest.Create(sURL);
                    // The range starts at 0, so the whole file is requested.
                    HttpReq.AddRange(start);
                    HttpRes = (HttpWebResponse)HttpReq.GetResponse();

                    if (iSelectButton == -1)
                    {
                        goto lbl_Leave;
                    }
                    ReadStream = HttpRes.GetResponseStream();
                    fs = new FileStream(sTarget, FileMode.Open);

                    fs.Seek(start, SeekOrigin.Begin);

                    if (iSelectButton == -1)
                    {
                        fs.Close();
                        goto lbl_Leave;
                    }
                    while (true)
                    {
                        byte[] temp = new byte[7168];

                        readed = ReadStream.Read(temp, OFFSET, 7168);

                        if (readed > 0)
                        {
                            fs.Write(temp, OFFSET, readed);
                            nDownloadSize += readed;
                            fs.Flush();
                        }
                        else
                        {
                            fs.Close();

                            bDone = true;
                            break;

                        }


                        if (picProgress != null)
                        {
                            // Bar width scales to 246 pixels, so 3,500,000 of 7,000,000 bytes
                            // gives 0.5 * 246 = 123 pixels.
                            picProgress.Width = Convert.ToInt32(nDownloadSize / iFileSize * 246);
                        }

                        if (picTotalProgress != null)
                        {
                            picTotalProgress.Width = Convert.ToInt32(nDownloadSize / iFileSize * 246);
                        }

						// Cancellation is checked after each chunk and leaves a partly written
						// file behind.
						if (iSelectButton == -1)
                        {
                            fs.Close();
                            goto lbl_Leave;
                        }
                    }
                    fs.Close();
                }
                else
                {
                    bDone = true;
                }
            }
			catch (Exception exps)
			{
				bDone = true;
                User_Download_ErrStr = exps.Message;
            }
            // Reached both by normal completion and by goto on cancel, and closes whatever was
            // opened. The result is true only when no error message was recorded, so a cancel with
            // no error also returns true.
            lbl_Leave:
			if (fs != null)
				fs.Close();
			ReadStream.Close();
			if (HttpRes != null)
				HttpRes.Close();
			bDone = true;
            return User_Download_ErrStr == "";
		}

		public static double Get_URL_Size(string sURL)
		{
			long iFileSize = 0;
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sURL);
				HttpWebResponse res = (HttpWebResponse)req.GetResponse();
				// Only the response headers are used, and the body is not read before closing.
				iFileSize = res.ContentLength;
                res.Close();
            }
            catch (Exception exp)
            {
                iFileSize = 0;
                User_Download_ErrStr = exp.Message;
            }
            return iFileSize;

		}

    }
}
