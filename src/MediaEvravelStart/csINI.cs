/*
 * Reads and writes INI values through the Windows profile-string API. Reads copy at most 128
 * characters into a buffer and cut it to the count the API returns, and get_DateIni adds a
 * fallback chain for a date value. SET_INI writes to the install INI under csInfo.DataPath, while
 * getINI reads the one beside the executable.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.VisualBasic;

namespace MediaEvravelStart
{
	/// <summary>
	/// csINI에 대한 요약 설명입니다.
	/// </summary>
    public class csINI
    {
       [DllImport("kernel32")]
		public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

		[DllImport("kernel32")]
		public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);
        
        /// <summary>
        /// INI값 가져오기 (date)
        /// </summary>
        public static string get_DateIni(string sKey, string sValue, string sFilePath)
        {
            int i;
            System.Text.StringBuilder sb;

            sb = new System.Text.StringBuilder(128);

            //값 가져오기
            i = csINI.GetPrivateProfileString(sKey, sValue, "", sb, 128, sFilePath);
            // The API returns the number of characters copied, without the terminator, so
            // Substring(0, i) drops the rest of the buffer. A missing key yields the "" default
            // and a length of 0.
            string sDate = sb.ToString().Substring(0, i);

            // "0" counts as no date, the same as an empty value.
            if(sDate != "" && sDate != "0")
                return sDate;

            // Only a path containing filedate_temp.ini gets a fallback: first a registry value,
            // then the userinfo/filedate key of the install INI. Every other file returns "".
            if (sFilePath.Contains("filedate_temp.ini"))
            {
                if (sDate == "" || sDate == "0")
                {
                    bool bResult = false;
                    string sTemp;
                    csRegistry reg = new csRegistry();
                    sTemp = reg.GET_Registry(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Media EvraVel\Parameters\Filedate", "value", ref bResult);

                    if (sTemp == "")
                    {
                        sTemp = getINI("userinfo", "filedate");
                    }
                    return sTemp;
                }
            }

                return "";
        }

        public static string getINI(string sKey, string sValue)
        {
            int i;
            System.Text.StringBuilder sb;

            sb = new System.Text.StringBuilder(128);

            //값 가져오기
            i = csINI.GetPrivateProfileString(sKey, sValue, "", sb, 128, Application.StartupPath + "\\MediaEvraVelInstall.ini");
            string result = sb.ToString().Substring(0, i);
            return result;
        }

        public static string get_infoSizeini(string sKey, string sValue, string sFilePath)
        {
            int i;
            System.Text.StringBuilder sb;

            sb = new System.Text.StringBuilder(128);

            //값 가져오기
            i = csINI.GetPrivateProfileString(sKey, sValue, "", sb, 128, sFilePath);
            string result = sb.ToString().Substring(0, i);
            return result;
        }

        /// <summary>
		/// INI에 목록을 기록한다.
		/// </summary>
		public static bool SET_INI(string sSection, string sKey, string sValue)
		{
            bool bResult = false;

            try
            {
                // The result is that of WritePrivateProfileString, true when the write succeeded.
                // An exception from the follow-up call also makes the method return false.
                bResult = csINI.WritePrivateProfileString(sSection, sKey, sValue, csInfo.DataPath + "\\MediaEvraVelInstall.ini");

                csProcess csP = new csProcess();
                csP.executeFileRightChange(csInfo.DataPath + "\\MediaEvraVelInstall.ini");
            }
            catch (Exception exp)
            {
                bResult = false;
            }
            return bResult;
		}
	}
}
