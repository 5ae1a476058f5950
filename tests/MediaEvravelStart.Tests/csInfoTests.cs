using System;
using System.IO;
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
    }
}
