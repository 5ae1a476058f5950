/*
 * Checks the MediaEvravelLog writer. Each test points LogPath at a fresh temp folder and clears
 * StartLogFileName, so the first write creates a new start log. The tests then read that log back
 * as XML or count the folder's files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using MediaEvravelLog;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csLogTests : IDisposable
    {
        private readonly string sLogDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public csLogTests()
        {
            Directory.CreateDirectory(sLogDir);
            csGlobalProperty.LogPath = sLogDir;
            csGlobalProperty.StartLogFileName = "";
        }

        public void Dispose()
        {
            Directory.Delete(sLogDir, true);
        }

        [Fact]
        public void WriteSystemInfo_CreatesTheLog_WriteLog_AppendsEntries()
        {
            csLog.writeSystemInfo(0, "OS", "TestOS");
            csLog.writeLog(0, "Run", "started");

            XmlDocument xd = new XmlDocument();
            // The calls above set StartLogFileName when they created the file. writeLog appended
            // its loglist entry to that same file.
            xd.Load(csGlobalProperty.StartLogFileName);
            Assert.Equal("TestOS", xd.SelectSingleNode("/root/system/OS").InnerText);
            XmlNode xEntry = xd.SelectSingleNode("/root/log/loglist");
            Assert.Equal("Run", xEntry.Attributes["action"].Value);
            Assert.NotEmpty(xEntry.Attributes["date"].Value);
            Assert.Equal("started", xEntry.InnerText);
        }

        [Fact]
        public void CreateLogFile_KeepsTheNineThatSortLastAndAddsItsOwn()
        {
            for (int i = 0; i < 12; i++)
            {
                File.WriteAllText(Path.Combine(sLogDir, "EvravelLog_Old_" + i.ToString("00") + ".XML"), "");
            }

            // Of the twelve old logs, the three that sort first (00 to 02) go and nine remain. The
            // new update log makes ten and sorts last here.
            csLog.createLogFile(1);

            string[] lsFiles = Directory.GetFiles(sLogDir).Select(Path.GetFileName).OrderBy(s => s).ToArray();
            Assert.Equal(10, lsFiles.Length);
            Assert.Equal("EvravelLog_Old_03.XML", lsFiles[0]);
            Assert.Equal(Path.GetFileName(csGlobalProperty.UpdateLogFileName), lsFiles[9]);
        }
    }
}
