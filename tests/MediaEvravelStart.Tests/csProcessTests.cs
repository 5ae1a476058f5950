/*
 * Checks csProcess in two ways: by running a shell script written to a temp folder and made
 * executable, and by looking up process names.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csProcessTests
    {
        [Fact]
        public void Run_ShellWait_WaitsForTheProgramAndFailsOnANullArgumentString()
        {
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string sProgram = Path.Combine(sDir, "program.exe");
            Directory.CreateDirectory(sDir);
            // The script sleeps a second before it touches done, so that file exists only if
            // Run_ShellWait waited for the script to end.
            File.WriteAllText(sProgram, "#!/bin/sh\nsleep 1\ntouch \"$(dirname \"$0\")/done\"\n");
            Process.Start("chmod", "+x \"" + sProgram + "\"").WaitForExit();
            try
            {
                Assert.True(new csProcess().Run_ShellWait(sProgram, "", true, ProcessWindowStyle.Normal));
                Assert.True(File.Exists(Path.Combine(sDir, "done")));

                // A null argument string gives false instead of an exception.
                Assert.False(new csProcess().Run_ShellWait(sProgram, null, true, ProcessWindowStyle.Normal));
            }
            finally
            {
                Directory.Delete(sDir, true);
            }
        }

        [Fact]
        public void Find_ProcessByName_FindsARunningProcessOnly()
        {
            Assert.True(new csProcess().Find_ProcessByName(Process.GetCurrentProcess().ProcessName));
            // A name with a fresh GUID cannot match a running process.
            Assert.False(new csProcess().Find_ProcessByName("NoSuchProgram" + Guid.NewGuid().ToString("N")));
        }
    }
}
