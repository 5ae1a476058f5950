using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using MediaEvravelLog;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class frmStartTests
    {
        /// <summary>
        /// Runs the launcher program as it starts, beside its settings file, against a served
        /// filedate.ini newer than the INI's date. The updater and the main program are the
        /// stand-in that `make build` puts into stubs/server and the tests' folder, which prints its
        /// own file name.
        /// </summary>
        [Fact]
        public void Start_DownloadsAndRunsTheUpdate_RecordsTheDate_StartsTheMainProgram()
        {
            byte[] aStandIn = File.ReadAllBytes("MediaEvravelUpdate.exe");
            string sDate;

            Assert.Equal(new[] { "MediaEvravelUpdate.exe", "MediaEvravel.exe" }, Start(aStandIn, out sDate));
            Assert.Equal(aStandIn, File.ReadAllBytes(Path.Combine(csInfo.ProgramDataDir, "MediaEvravelUpdate.exe")));
            Assert.Equal("20261201", sDate);
        }

        [Fact]
        public void Start_RecordsNoDate_WhenTheUpdateCannotBeDownloaded()
        {
            string sDate;

            Assert.Equal(new[] { "MediaEvravel.exe" }, Start(null, out sDate));
            Assert.Equal("20260101", sDate);
        }

        /// <summary>
        /// Starts the launcher with aUpdate served as the updater (none when null). Returns the
        /// lines the programs it started printed, and the date its INI holds afterwards.
        /// </summary>
        private static string[] Start(byte[] aUpdate, out string sDate)
        {
            byte[] aStandIn = File.ReadAllBytes("MediaEvravelUpdate.exe");
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sDir);
            using (csTestServer oServer = new csTestServer())
            {
                oServer.lsFiles["/MediaEvravel/check.dat"] = Encoding.ASCII.GetBytes("ok");
                oServer.lsFiles["/MediaEvravel/Update/filedate.ini"] = Encoding.ASCII.GetBytes("[dateinfo]\nfiledate=20261201\n");
                if (aUpdate != null)
                {
                    oServer.lsFiles["/MediaEvravel/Update/MediaEvravelUpdate.exe"] = aUpdate;
                }
                File.Copy(typeof(frmStart).Assembly.Location, Path.Combine(sDir, "MediaEvravelStart.exe"));
                File.Copy(typeof(csLog).Assembly.Location, Path.Combine(sDir, "MediaEvravelLog.dll"));
                File.WriteAllBytes(Path.Combine(sDir, "MediaEvravel.exe"), aStandIn);
                File.WriteAllText(Path.Combine(sDir, "MediaEvraVelInstall.ini"), "[userinfo]\nsitename=" + oServer.sUrl + "\nfiledate=20260101\n");

                ProcessStartInfo oStart = new ProcessStartInfo("mono", "\"" + Path.Combine(sDir, "MediaEvravelStart.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                Process oLauncher = Process.Start(oStart);
                string sOutput = oLauncher.StandardOutput.ReadToEnd();
                oLauncher.WaitForExit();

                try
                {
                    Assert.Equal(0, oLauncher.ExitCode);
                    sDate = csINI.get_DateIni("userinfo", "filedate", sDir + "\\MediaEvraVelInstall.ini");
                    return sOutput.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
                }
                finally
                {
                    Directory.Delete(sDir, true);
                }
            }
        }
    }
}
