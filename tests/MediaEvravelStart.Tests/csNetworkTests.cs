using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csNetworkTests : IDisposable
    {
        private readonly csTestServer oServer = new csTestServer();
        private readonly string sTarget = Path.GetTempFileName();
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
            csInfo.ServerName = oServer.sUrl + "/MediaEvravel";
            csNetwork.g_CHK_SiteConnect();
            Assert.True(csInfo.ConnectServer);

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
            Assert.Equal(246, picProgress.Width);
            Assert.Equal(246, picTotalProgress.Width);
        }

        [Fact]
        public void Download_FetchesNothingOnceCancelled()
        {
            File.Delete(sTarget);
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
            Assert.Equal(0, csNetwork.Get_URL_Size(oServer.sUrl + "/MediaEvravel/Update/MediaEvravelUpdate.exe"));
        }
    }
}
