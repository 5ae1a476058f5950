/*
 * Runs csNetwork against a local csTestServer, which serves a check file and a 20000-byte updater,
 * and against a raw socket server that drops connections partway through the body. The tests cover
 * the reachability probe, downloads with both progress bars, failures, cancelling through the
 * static iSelectButton, and size lookups. Dispose resets iSelectButton, closes the server and
 * deletes the temp target, so no test inherits another's state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csNetworkTests : IDisposable
    {
        private readonly csTestServer oServer = new csTestServer();
        private readonly string sTarget = Path.GetTempFileName();
        /// <summary>
        /// The bytes count 0 to 255 and repeat, so a shifted or cut-short copy fails the equality
        /// check.
        /// </summary>
        private readonly byte[] aUpdate = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();

        public csNetworkTests()
        {
            oServer.lsFiles["/MediaEvravel/check.dat"] = Encoding.ASCII.GetBytes("ok");
            oServer.lsFiles["/MediaEvravel/Update/MediaEvravelUpdate.exe"] = aUpdate;
        }

        public void Dispose()
        {
            csNetwork.iSelectButton = 0;
            oServer.Dispose();
            File.Delete(sTarget);
        }

        [Fact]
        public void G_CHK_SiteConnect_IsTrueWhenCheckDatAnswersAndFalseWhenNothingListens()
        {
            // ServerName is the folder that holds check.dat. The probe stores its answer in
            // ConnectServer rather than returning it.
            csInfo.ServerName = oServer.sUrl + "/MediaEvravel";
            csNetwork.g_CHK_SiteConnect();
            Assert.True(csInfo.ConnectServer);

            // With the listener closed, nothing answers on that port, so the same probe now gives
            // false.
            oServer.Dispose();
            csNetwork.g_CHK_SiteConnect();
            Assert.False(csInfo.ConnectServer);
        }

        [Fact]
        public void Download_WritesTheServedBytesAndFillsBothBars()
        {
            PictureBox picProgress = new PictureBox { Width = 0 };
            PictureBox picTotalProgress = new PictureBox { Width = 0 };

            csNetwork.download(oServer.sUrl + "/MediaEvravel/Update/MediaEvravelUpdate.exe", sTarget, picProgress, picTotalProgress);

            Assert.Equal(aUpdate, File.ReadAllBytes(sTarget));
            // 246 pixels is also the width of the form's lblInfo. Both bars reach it once the
            // download completes.
            Assert.Equal(246, picProgress.Width);
            Assert.Equal(246, picTotalProgress.Width);
        }

        [Fact]
        public void Download_ReportsAFailureAndClosesTheFile_WhenTheFileIsMissingOrTheConnectionDrops()
        {
            Assert.False(csNetwork.download(oServer.sUrl + "/MediaEvravel/Update/Missing.exe", sTarget, null, null));
            // This server accepts two connections, and each one sends only 10000 of the 20000
            // bytes it declares.
            Assert.False(csNetwork.download(ServeDroppingConnections(2), sTarget, null, null));
            Assert.NotEqual("", csNetwork.User_Download_ErrStr);
            // The partly written file is closed again: nothing else holds it open.
            File.Open(sTarget, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        /// <summary>
        /// Answers each of iConnections requests on 127.0.0.1 with a length of 20000 bytes, sends
        /// half of them and resets the connection. Returns the URL.
        /// </summary>
        private static string ServeDroppingConnections(int iConnections)
        {
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            new Thread(() =>
            {
                for (int i = 0; i < iConnections; i++)
                {
                    using (Socket oSocket = oListener.AcceptSocket())
                    {
                        oSocket.Receive(new byte[4096]);
                        oSocket.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 20000\r\n\r\n"));
                        oSocket.Send(new byte[10000]);
                        Thread.Sleep(300);
                        // Linger on with a zero timeout makes the close at the end of the using
                        // block send a reset instead of a normal shutdown.
                        oSocket.LingerState = new LingerOption(true, 0);
                    }
                }
                oListener.Stop();
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)oListener.LocalEndpoint).Port + "/MediaEvravelUpdate.exe";
        }

        [Fact]
        public void Download_FetchesNothingOnceCancelled()
        {
            File.Delete(sTarget);
            // -1 cancels. The download returns before any request, so the server counts 0 and no
            // target file appears.
            csNetwork.iSelectButton = -1;

            csNetwork.download(oServer.sUrl + "/MediaEvravel/Update/MediaEvravelUpdate.exe", sTarget, null, null);

            Assert.False(File.Exists(sTarget));
            Assert.Equal(0, oServer.iRequests);
        }

        [Fact]
        public void Get_URL_Size_GivesTheServedLengthAndZeroWhereNothingListens()
        {
            Assert.Equal(aUpdate.Length, csNetwork.Get_URL_Size(oServer.sUrl + "/MediaEvravel/Update/MediaEvravelUpdate.exe"));

            oServer.Dispose();
            // A refused connection gives 0 rather than an exception.
            Assert.Equal(0, csNetwork.Get_URL_Size(oServer.sUrl + "/MediaEvravel/Update/MediaEvravelUpdate.exe"));
        }
    }
}
