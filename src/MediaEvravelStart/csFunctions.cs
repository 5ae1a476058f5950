/*
 * Static helpers for the start-up program: creating a directory one level at a time, emptying a
 * directory's files, formatting byte counts, and comparing version and date strings.
 * User_Update_File_Check reads two INI values through csINI under csInfo.DataPath, falls back to a
 * registry value, and decides with CMP_String. VerString_Check pads and splits dotted versions,
 * then compares each segment numerically when CHK_isNumber accepts both sides, or with CMP_String
 * otherwise. createDirectory, deleteDirectoryFiles, User_Update_File_Check and VerString_Check
 * swallow their exceptions instead of throwing; FormatFileSize, CHK_isNumber and CMP_String do not
 * catch anything.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MediaEvravelStart
{
    class csFunctions
    {
        /// <summary>
        /// 디렉토리 생성
        /// </summary>
        /// <param name="sPath">경로 문자열</param>
        public static void createDirectory(string sPath)
        {
            // Rebuilds the path one segment at a time, starting from the first segment, and
            // creates each missing level; for example "C:\a\b" checks "C:\a" and then "C:\a\b".
            // Only backslashes split segments, and any failure is ignored, so callers cannot tell
            // whether the directory exists afterwards.
            try
            {
                if (!Directory.Exists(sPath))
                {
                    string sPathString = sPath;
                    string[] lsPath = sPathString.Split('\\');
                    string sPaths = lsPath[0];

                    for (int i = 1; i < lsPath.Length; i++)
                    {
                        sPaths = sPaths + "\\" + lsPath[i];

                        if (!Directory.Exists(sPaths))
                        {
                            Directory.CreateDirectory(sPaths);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 디렉토리 파일을 모두 삭제
        /// </summary>
        /// <param name="sPath">디렉토리</param>
        public static void deleteDirectoryFiles(string sPath)
        {
            // Deletes only the files directly inside sPath; subdirectories and their contents are
            // left in place.
            try
            {
                if (Directory.Exists(sPath))
                {
                    string[] lsFiles = Directory.GetFiles(sPath);

                    foreach (string fileName in lsFiles)
                    {
                        try
                        {
                            // Setting the attributes to Normal first clears a read-only flag that
                            // would otherwise block File.Delete. A failure on one file is skipped,
                            // so the remaining files are still tried.
                            File.SetAttributes(fileName, FileAttributes.Normal);

                            File.Delete(fileName);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// byte로 표시된 크기를 (K, M, G)로 변환
        /// </summary>
        /// <param name="dblFileSize">byte 크기</param>
        /// <returns>Bytes, KB, MB, GB 문자열</returns>
        public static string FormatFileSize(double dblFileSize)
        {
            string sFormat = string.Empty;

            // The bands do not fall on powers of 1024: values from 1000 to 1023 already go to KB,
            // so 1000 / 1024 = 0.977 is shown as "1.0KB". Negative values land in this first band,
            // and NaN matches no band, so the method returns an empty string.
            if (dblFileSize < 1000)
            {
                sFormat = Microsoft.VisualBasic.Strings.Format(dblFileSize, "#####0") + "Bytes";
            }
            else if (dblFileSize >= 1000 && dblFileSize < 1024000)
            {
                sFormat = Microsoft.VisualBasic.Strings.Format((dblFileSize / 1024), "###0.0") + "KB";
            }
            else if (dblFileSize >= 1024000 && dblFileSize < (1024 * Math.Pow(10, 6)))
            {
                // Example: 2,000,000 / 1,048,576 = 1.907..., which "##0.0#" shows as "1.91MB". The
                // MB band ends at 1,024,000,000 bytes.
                sFormat = Microsoft.VisualBasic.Strings.Format((dblFileSize / Math.Pow(1024, 2)), "##0.0#") + "MB";
            }
            else if (dblFileSize >= (1024 * Math.Pow(10, 6)))
            {
                sFormat = Microsoft.VisualBasic.Strings.Format((dblFileSize / Math.Pow(1024, 3)), "##0.0#") + "GB";
            }

            return sFormat;
        }

        public static bool User_Update_File_Check(string sPar)
        {
            try
            {
                // Both values come from the "dateinfo" section under the key sPar; filedate.ini
                // gives the source value and filedate_temp.ini the value compared against it.
                // csInfo.DataPath must be assigned beforehand, or both paths start at "\temp".
                string Src_Info = csINI.get_DateIni("dateinfo", sPar, csInfo.DataPath + @"\temp\filedate.ini");
                string Tar_Info = csINI.get_DateIni("dateinfo", sPar, csInfo.DataPath + @"\temp\filedate_temp.ini");

                // Load from Registry
                if (Tar_Info == "")
                {
                    // An empty target value is replaced by a fixed registry value under
                    // HKEY_USERS\.DEFAULT.
                    bool bInfo = false;
                    csRegistry _Reg = new csRegistry();
                    Tar_Info = _Reg.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Media Evravel\\Parameters\\Filedate", "value", ref bInfo);
                }

                // Returns true only when the target sorts strictly lower than the source under
                // CMP_String, where a shorter trimmed string is always lower. Equal values, a
                // greater target, or any exception give false.
                if (csFunctions.CMP_String(Tar_Info, Src_Info) == -1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 1 when ver_Src is higher, -1 when it is lower and 0 when the two are equal.
        /// Example: "1.2" vs "1.10" compares 1 with 1, then 2 with 10 as numbers, giving -1.
        /// </summary>
        public static int VerString_Check(string ver_Src, string ver_Tar)
        {
            int return_Version = 0;
            string[] ssrc, stag;

            try
            {
                try
                {
                    while (true)
                    {
                        ssrc = ver_Src.Split(new char[] { '.' });
                        stag = ver_Tar.Split(new char[] { '.' });

                        if (ssrc.Length == stag.Length)
                            break;

                        if (ssrc.Length > stag.Length)
                        {
                            for (int iMissing = ssrc.Length - stag.Length, i = 0; i < iMissing; i++)
                                ver_Tar += ".0";
                        }
                        else
                        {
                            for (int iMissing = stag.Length - ssrc.Length, i = 0; i < iMissing; i++)
                                ver_Src += ".0";
                        }
                    }

                    for (int idx = 0; idx < ssrc.Length; idx++)
                    {
                        string str = ssrc[idx];
                        string str1 = stag[idx];

                        // An empty segment, as in "1..2", counts as 0.
                        if (str == "")
                            str = "0";
                        if (str1 == "")
                            str1 = "0";

                        // Segments made only of digits compare as numbers, so "10" beats "9". If
                        // either segment contains another character, CMP_String decides; for
                        // example "b" vs "10" gives -1 because the shorter string is lower.
                        if (CHK_isNumber(str) && CHK_isNumber(str1))
                        {
                            if (Convert.ToDouble(str) == Convert.ToDouble(str1))
                                return_Version = 0;
                            else if (Convert.ToDouble(str) > Convert.ToDouble(str1))
                            {
                                return_Version = 1;
                                break;
                            }
                            else
                            {
                                return_Version = -1;
                                break;
                            }
                        }
                        else
                        {
                            if (str == str1)
                                return_Version = 0;
                            else
                            {
                                return_Version = CMP_String(str, str1);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                { }
            }
            catch (Exception ex)
            { }

            return return_Version;
        }

        /// <summary>
        /// Returns true for an empty string; char.IsDigit also accepts non-ASCII decimal digits.
        /// </summary>
        public static bool CHK_isNumber(string sNum)
        {
            for (int i = 0; i < sNum.Length; i++)
            {
                if (!char.IsDigit(sNum[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Orders trimmed strings by length first, so "9" is lower than "10" and "zz" is lower than
        /// "aaa". Strings of equal length are compared character by character by UTF-16 code; for
        /// example "abc" vs "abd" gives -1. A null argument throws.
        /// </summary>
        public static int CMP_String(string sStr1, string sStr2)
        {
            int iret;
            int nreturn = 0;

            if (sStr1.Trim().Length == sStr2.Trim().Length)
            {
                char[] src = sStr1.Trim().ToCharArray();
                char[] tar = sStr2.Trim().ToCharArray();

                for (int ixs = 0; ixs < src.Length; ixs++)
                {
                    iret = src[ixs].CompareTo(tar[ixs]);
                    if (iret == 0)
                        nreturn = 0;
                    else if (iret > 0)
                    {
                        nreturn = 1;
                        break;
                    }
                    else
                    {
                        nreturn = -1;
                        break;
                    }
                }
            }
            else if (sStr1.Trim().Length > sStr2.Trim().Length)
            {
                nreturn = 1;
            }
            else
            {
                nreturn = -1;
            }

            return nreturn;
        }
    }
}
