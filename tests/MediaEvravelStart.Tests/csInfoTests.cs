/*
 * Checks two csInfo properties that read outside state. One is the sound option, read from an XML
 * file in local application data. The other is the per-user application folder, chosen from the
 * logon name of this session in the local-machine registry.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace MediaEvravelStart.Tests
{
    public class csInfoTests
    {
        [Fact]
        public void CheckSoundSetting_ReadsTheOptionFileAndIsTrueWithoutIt()
        {
            string sDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELSALIO Software", "SELSALIO Media EvraVel");
            string sFile = Path.Combine(sDir, "OptionProperties.xml");
            Directory.CreateDirectory(sDir);
            // Sound set to false under root/Option reads as false. Once the file is deleted, the
            // property falls back to true.
            File.WriteAllText(sFile, "<root><Option><Sound>false</Sound></Option></root>");
            try
            {
                Assert.False(csInfo.CheckSoundSetting);
            }
            finally
            {
                File.Delete(sFile);
            }
            Assert.True(csInfo.CheckSoundSetting);
        }

        [Fact]
        public void UserApplicationDir_IsTheCurrentUsersFolder_WhenTheSessionOwnerHasADomain()
        {
            string sKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication\LogonUI\SessionData\" + Process.GetCurrentProcess().SessionId;
            using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(sKey))
            {
                // A name with a domain part before the backslash, stored under this process's
                // session id.
                oKey.SetValue("LoggedOnUsername", @"CORP\" + Environment.UserName);
            }
            try
            {
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"SELSALIO Software\SELSALIO Media EvraVel"), csInfo.UserApplicationDir);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication");
            }
        }
    }
}
