/*
 * Checks the static helpers of csFunctions on fixed inputs: byte-size text, comparison of version
 * and date strings, and making and emptying folders. Parallel test runs are off for the whole
 * assembly, because the test classes share static csInfo paths and the settings file beside the
 * runner.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaEvravelStart.Tests
{
    public class csFunctionsTests
    {
        [Fact]
        public void FormatFileSize_PicksTheUnitAndGivesEmptyForNaN()
        {
            Assert.Equal("999Bytes", csFunctions.FormatFileSize(999));
            Assert.Equal("1.5KB", csFunctions.FormatFileSize(1500));
            // 5000000 / 1024² = 4.768... shows as 4.77MB, and 2000000000 / 1024³ = 1.862... shows
            // as 1.86GB.
            Assert.Equal("4.77MB", csFunctions.FormatFileSize(5000000));
            Assert.Equal("1.86GB", csFunctions.FormatFileSize(2000000000));
            Assert.Equal("", csFunctions.FormatFileSize(double.NaN));
        }

        [Fact]
        public void VerString_Check_ComparesNumericPartsByValueAndPadsTheShorter()
        {
            // 10 > 9 as numbers, though not as text. A missing part counts as zero, so 1.2 equals
            // 1.2.0.
            Assert.Equal(1, csFunctions.VerString_Check("1.10", "1.9"));
            Assert.Equal(0, csFunctions.VerString_Check("1.2", "1.2.0"));
            Assert.Equal(-1, csFunctions.VerString_Check("1.2", "1.2.1"));
            Assert.Equal(1, csFunctions.VerString_Check("1.b", "1.a"));
        }

        [Fact]
        public void CMP_String_LongerWinsThenCharCodes()
        {
            // Length decides before any character does, so 8 digits beat 7.
            Assert.Equal(1, csFunctions.CMP_String("20261201", "2026121"));
            Assert.Equal(-1, csFunctions.CMP_String("2026121", "20261201"));
            Assert.Equal(-1, csFunctions.CMP_String("20260101", "20261201"));
            // At equal length, character codes decide: 'Z' is 90 and 'a' is 97.
            Assert.Equal(-1, csFunctions.CMP_String("Z", "a"));
            Assert.Equal(0, csFunctions.CMP_String("20261201", "20261201"));
        }

        [Fact]
        public void CreateDirectory_MakesNestedFolders_DeleteDirectoryFiles_RemovesOnlyFiles()
        {
            string sRoot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                csFunctions.createDirectory(sRoot + "\\a\\b");
                Assert.True(Directory.Exists(Path.Combine(sRoot, "a", "b")));

                string sDir = Path.Combine(sRoot, "a");
                File.WriteAllText(Path.Combine(sDir, "plain.txt"), "x");
                File.WriteAllText(Path.Combine(sDir, "locked.txt"), "x");
                File.SetAttributes(Path.Combine(sDir, "locked.txt"), FileAttributes.ReadOnly);
                File.WriteAllText(Path.Combine(sDir, "b", "kept.txt"), "x");

                // The read-only file goes too, while subfolder b and its file stay.
                csFunctions.deleteDirectoryFiles(sDir);

                Assert.Empty(Directory.GetFiles(sDir));
                Assert.True(File.Exists(Path.Combine(sDir, "b", "kept.txt")));
            }
            finally
            {
                Directory.Delete(sRoot, true);
            }
        }
    }
}
