/*
 * Checks where Web_User_Detect takes the server address. At first it comes from the sitename in
 * the settings file. Once server.dat is written beside the runner, that file is used, even though
 * the INI is still there. Both derived URLs append /MediaEvravel, and /Update below it.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csServerInfoTests
    {
        [Fact]
        public void Web_User_Detect_TakesTheSiteFromTheINIOrFromServerDat()
        {
            string sServerDat = Path.Combine(Application.StartupPath, "server.dat");
            File.WriteAllText(csINITests.sIniPath, "[userinfo]\nsitename=http://127.0.0.1:8765\n");
            try
            {
                new csServerInfo().Web_User_Detect();
                Assert.Equal("http://127.0.0.1:8765/MediaEvravel", csInfo.ServerName);
                Assert.Equal("http://127.0.0.1:8765/MediaEvravel/Update", csInfo.ServerSite);

                // server.dat is written in the form produced by the private g_WS_Encrypt, reached
                // through reflection, so that Web_User_Detect can read it back.
                MethodInfo oEncrypt = typeof(csServerInfo).GetMethod("g_WS_Encrypt", BindingFlags.NonPublic | BindingFlags.Instance);
                File.WriteAllText(sServerDat, (string)oEncrypt.Invoke(new csServerInfo(), new object[] { "http://localhost:9000" }));
                new csServerInfo().Web_User_Detect();
                Assert.Equal("http://localhost:9000/MediaEvravel", csInfo.ServerName);
                Assert.Equal("http://localhost:9000/MediaEvravel/Update", csInfo.ServerSite);
            }
            finally
            {
                File.Delete(sServerDat);
                File.Delete(csINITests.sIniPath);
            }
        }
    }
}
