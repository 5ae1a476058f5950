/*
 * Tests csINI and User_Update_File_Check against MediaEvraVelInstall.ini beside the test runner.
 * Each test writes that file fresh, and Dispose deletes it along with a per-test temp folder. The
 * cases cover writing and reading back keys along with the file's mode, the fallbacks of
 * get_DateIni, and stored dates against served dates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MediaEvravelStart.Tests
{
    /// <summary>
    /// The settings file beside the runner (Application.StartupPath), where csINI reads it.
    /// </summary>
    public class csINITests : IDisposable
    {
        public static readonly string sIniPath = Path.Combine(Application.StartupPath, "MediaEvraVelInstall.ini");
        private readonly string sTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public csINITests()
        {
            Directory.CreateDirectory(sTempDir);
        }

        public void Dispose()
        {
            File.Delete(sIniPath);
            Directory.Delete(sTempDir, true);
        }

        [Fact]
        public void SET_INI_IsReadBackByGetINI_AndLeavesTheFileReadableAndWritableByAllButNoMore()
        {
            csInfo.DataPath = Application.StartupPath;

            // Writing filedate twice keeps only the later value. The reads below use other letter
            // case, so names match without regard to case.
            Assert.True(csINI.SET_INI("userinfo", "filedate", "20261201"));
            Assert.True(csINI.SET_INI("userinfo", "sitename", "http://127.0.0.1:1"));
            Assert.True(csINI.SET_INI("userinfo", "filedate", "20261202"));

            Assert.Equal("20261202", csINI.getINI("USERINFO", "FileDate"));
            Assert.Equal("http://127.0.0.1:1", csINI.getINI("userinfo", "sitename"));
            int iMode = 0;
            // 0x1B6 is octal 666: read and write for owner, group and others. The loop gives the
            // mode up to about five seconds to reach it.
            for (int i = 0; i < 50 && (iMode & 0x1B6) != 0x1B6; i++)
            {
                Thread.Sleep(100);
                Process oStat = Process.Start(new ProcessStartInfo("stat", "-c %a \"" + sIniPath + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                // stat -c %a prints the mode in octal digits, hence base 8.
                iMode = Convert.ToInt32(oStat.StandardOutput.ReadToEnd().Trim(), 8);
                oStat.WaitForExit();
            }
            Assert.Equal(0x1B6, iMode);
        }

        [Fact]
        public void Get_DateIni_FallsBackToTheRegistryAndThenToTheInstallINI()
        {
            const string sKey = @"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Media EvraVel\Parameters\Filedate";
            string sTempIni = sTempDir + "\\filedate_temp.ini";
            // The date file has a dateinfo section but no filedate key, so the lookup goes on to
            // the registry value.
            File.WriteAllText(Path.Combine(sTempDir, "filedate_temp.ini"), "[dateinfo]\nother=1\n");
            File.WriteAllText(sIniPath, "[userinfo]\nfiledate=20260101\n");

            Registry.SetValue(sKey, "value", "20260505");
            try
            {
                Assert.Equal("20260505", csINI.get_DateIni("dateinfo", "filedate", sTempIni));
            }
            finally
            {
                // With the key tree gone, the next lookup reaches the settings file's userinfo
                // date.
                Registry.Users.DeleteSubKeyTree(@".DEFAULT\Software\GALRALIO");
            }
            Assert.Equal("20260101", csINI.get_DateIni("dateinfo", "filedate", sTempIni));
            // A date file that does not exist gives "", even though the settings file still holds
            // 20260101.
            Assert.Equal("", csINI.get_DateIni("dateinfo", "filedate", sTempDir + "\\other.ini"));
        }

        [Fact]
        public void User_Update_File_Check_IsTrueOnlyWhenTheStoredDateSortsBelowTheServers()
        {
            csInfo.DataPath = sTempDir;
            Directory.CreateDirectory(Path.Combine(sTempDir, "temp"));
            File.WriteAllText(Path.Combine(sTempDir, "temp", "filedate.ini"), "[dateinfo]\nfiledate=20261201\n");

            File.WriteAllText(sIniPath, "[userinfo]\nfiledate=20260101\n");
            // The stored 20260101 sorts below the served 20261201, so an update is due. Equal or
            // later stored dates give false.
            Assert.True(csFunctions.User_Update_File_Check("filedate"));

            File.WriteAllText(sIniPath, "[userinfo]\nfiledate=20261201\n");
            Assert.False(csFunctions.User_Update_File_Check("filedate"));

            File.WriteAllText(sIniPath, "[userinfo]\nfiledate=20261231\n");
            Assert.False(csFunctions.User_Update_File_Check("filedate"));
        }
    }
}
