/*
 * Process-wide static settings for the start-up program: paths, language, server and version
 * values held in fields behind plain get/set properties, which start empty or false until
 * assigned. A few properties compute their value on each read instead. CheckSoundSetting reads an
 * option XML file, and ProgramDataDir and UserApplicationDir create their folders as a side effect
 * before returning the path. csFunctions.User_Update_File_Check builds file paths from DataPath,
 * so DataPath has to be assigned before that call.
 */
#region " Base namespace imports "

using System;
using System.Data;
using System.Web;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Microsoft.Win32;

#endregion
using System.IO;

namespace MediaEvravelStart
{
    public class csInfo
    {
        #region Private Member Values

        /// <summary>
        /// Backing fields for the properties below; the string fields start empty and connectServer
        /// starts false.
        /// </summary>
        private static string os = string.Empty;
        private static string userLang = string.Empty;
        private static string sysLang = string.Empty;
        private static string userLangString = string.Empty;
        private static string fontName = "";
        private static string appPath = string.Empty;
        private static string windowDir = string.Empty;
        private static string settingPath = string.Empty;
        private static string dataPath = string.Empty;
        private static string downPath = string.Empty;
        private static string serverName = string.Empty;
        private static string serverSite = string.Empty;
        private static bool connectServer = false;
        private static string installedVersion = string.Empty;
        private static string updateVersion = string.Empty;
        private static string nowTime = string.Empty;
        public static bool CheckSoundSetting
        {
            get
            {
                // Reads the option file on every access. The folder is the current user's local
                // application data, not the session-owner folder that UserApplicationDir may
                // choose.
                string strFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"SELSALIO Software\SELSALIO Media EvraVel");
                string tempFilename = strFilePath + @"\OptionProperties.xml";
                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver keeps the loader from fetching external resources referenced
                // by the file.
                xmlDoc.XmlResolver = null;
                try
                {
                    if (File.Exists(tempFilename))
                    {
                        xmlDoc.Load(tempFilename);
                        XmlNode temp = xmlDoc.SelectSingleNode("//root/Option/Sound");
                        if (temp != null)
                        {
                            // bool.Parse accepts "True" or "False" in any letter case, with
                            // surrounding whitespace; any other text throws and falls through to
                            // the default.
                            return bool.Parse(temp.InnerText);
                        }
                    }
                }
                catch (Exception)
                { }
                // A missing file, a missing //root/Option/Sound node or an unparsable value all
                // give true.
                return true;

            }

        }
        public static string ProgramDataDir
        {
            get
            {
                // Each read creates the folder under the all-users application data directory if
                // it is missing; a creation failure is not caught and reaches the caller.
                if(!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+"\\MFUpdateTemp"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+ "\\MFUpdateTemp");
                }
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MFUpdateTemp";
            }
        }
        public static string UserApplicationDir
        {
            get
            {
                string dir;
                // The session id selects the LogonUI SessionData registry key for this session,
                // which the code reads to tell whether the process runs under a different account
                // than the session's logged-on user.
                int sessionId = Process.GetCurrentProcess().SessionId;
                string OwnerofSessionId ="";

                RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;

                string UserName = Environment.UserName;
                try
                {
                    RegistryKey loginWindowKey
                        = localMachine.OpenSubKey(
                            "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Authentication\\LogonUI\\SessionData\\" + sessionId.ToString(), false);

                    // If the key is missing, OwnerofSessionId stays empty. A missing
                    // LoggedOnUsername value makes ToString throw, which is caught, with the same
                    // result.
                    if (loginWindowKey != null)
                    {
                        // The domain of the logged-on name, up to its last backslash, is dropped
                        // before comparing it with Environment.UserName.
                        string sLoggedOnUsername = loginWindowKey.GetValue("LoggedOnUsername").ToString();
                        OwnerofSessionId = sLoggedOnUsername.Substring(sLoggedOnUsername.LastIndexOf('\\') + 1);
                        loginWindowKey.Close();
                    }
                }
                catch (Exception ex)
                {
                }

                // The comparison is case-sensitive. A match, or an owner that could not be read,
                // selects the current user's local application data folder.
                if (OwnerofSessionId == UserName || OwnerofSessionId == "")
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"SELSALIO Software\SELSALIO Media EvraVel");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                
                }
                else
                {
                    string rootpath = System.IO.Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
                    dir = rootpath + @"\Users\" + OwnerofSessionId + @"\AppData\Local\SELSALIO Software\SELSALIO Media EvraVel";

                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }

                // Both branches also make sure a Log subfolder exists; directory-creation errors
                // in this getter are not caught.
                if (!Directory.Exists(Path.Combine(dir,@"Log")))
                {
                    Directory.CreateDirectory(Path.Combine(dir, @"Log"));
                }

                return dir;
            }
        }
        public static bool MultiUsing
        {
            get;
            set;
        }
        public static int ErrorNumber
        {
            get;
            set;
        }
        public static string LCName
        { 
            get;
            set; 
        }
        /// <summary>
        /// A public mutable field, not a constant, so any code may reassign it.
        /// </summary>
        public static Color COLOR1 = Color.FromArgb(255, 255, 255);

        #endregion


        #region Public Properties

        public static string AppPath 
        { 
            get 
            { 
                return appPath; 
            } 
            set 
            {
                appPath = value; 
            } 
        }

        public static string FontName 
        { 
            get 
            {
                // The getter overwrites the field with a fixed font name on every read and there
                // is no setter, so the property always returns that name.
                fontName = "맑은 고딕";
                return fontName; 
            } 
        }

        public static string UserLangString
        {
            get;
            set;
        }

        public static string OS 
        { 
            get 
            { 
                return os; 
            } 
            set 
            { 
                os = value; 
            } 
        }

        public static string UserLang 
        { 
            get 
            { 
                return userLang; 
            } 
            set 
            { 
                userLang = value; 
            } 
        }

        public static string WindowDir 
        { 
            get 
            { 
                return windowDir; 
            } 
            set 
            { 
                windowDir = value; 
            } 
        }

        public static string SettingPath 
        { 
            get 
            { 
                return settingPath; 
            } 
            set 
            { 
                settingPath = value; 
            } 
        }

        /// <summary>
        /// Base folder for the temp\filedate.ini and temp\filedate_temp.ini files read by
        /// csFunctions.User_Update_File_Check; it stays empty until assigned.
        /// </summary>
        public static string DataPath
        { 
            get 
            { 
                return dataPath; 
            } 
            set 
            { 
                dataPath = value; 
            } 
        }

        public static string DownPath 
        { 
            get 
            { 
                return downPath; 
            } 
            set 
            {
                downPath = value; 
            } 
        }

        public static string ServerName 
        { 
            get 
            { 
                return serverName; 
            } 
            set 
            {
                serverName = value; 
            } 
        }

        public static string ServerSite 
        { 
            get 
            {
                return serverSite; 
            } 
            set 
            {
                serverSite = value; 
            } 
        }

        public static bool ConnectServer 
        { 
            get 
            {
                return connectServer; 
            } 
            set 
            {
                connectServer = value; 
            } 
        }

        public static string UpdateVersion 
        { 
            get 
            {
                return updateVersion; 
            } 
            set 
            { 
                updateVersion = value; 
            } 
        }

        public static string InstalledVersion 
        { 
            get 
            { 
                return installedVersion; 
            } 
            set 
            { 
                installedVersion = value; 
            } 
        }

        public static string NowTime 
        { 
            get 
            {
                return nowTime; 
            } 
            set 
            { 
                nowTime = value; 
            } 
        }

        #endregion

        /// <summary>
        /// Returns the horizontal DPI itself, for example 96, not a ratio.
        /// </summary>
        public static float CalculateScaleFactor(System.Drawing.Graphics gp)
        {
            return gp.DpiX;
        }
    }
}
