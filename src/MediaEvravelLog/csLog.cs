/*
 * Writes install logs (type 0) and update logs (any other type) as small XML files. createLogFile
 * names a timestamped file under csGlobalProperty.LogPath and records that name in
 * csGlobalProperty. It then creates any missing folders, trims old files and saves a skeleton root
 * with empty system and log sections. writeLog and writeSystemInfo read the stored name back,
 * reload the whole file, append one element under log or system and save it again, so every entry
 * costs a full load and save. Every method swallows all exceptions, so a logging failure never
 * reaches the caller and leaves no trace.
 */
using System;

    using System.Xml;

using System.IO;

namespace MediaEvravelLog
{
    /// <summary>
    /// 로그작성 관련 Class
    /// </summary>
    public class csLog
    {
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public csLog()
        {
        }

        /// <summary>
        /// XML형식의 로그파일 생성
        /// </summary>
        /// <param name="iType">Log받을 Type (0은 설치 , 1은 업데이트)</param>
        public static void createLogFile(int iType)
        {
            try
            {
                XmlDocument rXmlDoc = new XmlDocument();
                XmlDeclaration xDecl = rXmlDoc.CreateXmlDeclaration("1.0", "utf-8", "no");
                string sPath;
                string sLog;

                string[] dirs ;

                // Any type other than 0, not only 1, is treated as an update log.
                if (iType == 0)
                {
                    sLog = "Start";
                }
                else
                {
                    sLog = "Update";
                }

                // A type 0 call produces LogPath\EvravelLog_Start_<yyMMdd>_<HHmmss>.XML. Two calls
                // in the same second get the same name, and the older file is then deleted further
                // down.
                sLog = csGlobalProperty.LogPath + "\\EvravelLog_" + sLog + "_" + System.DateTime.Now.ToString("yyMMdd") + "_" + System.DateTime.Now.ToString("HHmmss") + ".XML";

                // The full path is stored globally because writeLog and writeSystemInfo find the
                // file only through these properties.
                if (iType == 0)
                {
                    csGlobalProperty.StartLogFileName = sLog;
                }
                else
                {
                    csGlobalProperty.UpdateLogFileName = sLog;
                }
                sPath = System.IO.Path.GetDirectoryName(sLog);
                int i = 0;
                string sfile = "";
                // Folders are created one level at a time by rebuilding the path with a trailing
                // backslash, and the first segment, such as the drive, is skipped. For
                // "C:\Logs\App" this creates "C:\Logs\" and then "C:\Logs\App\".
                if (!Directory.Exists(sPath))
                {
                    sfile = "";
                    dirs = sPath.Split('\\');
                    i = 0;
                    foreach (string dir in dirs)
                    {
                        sfile = sfile + dir + @"\";
                        if (i != 0)
                        {
                            if (!Directory.Exists(sfile))
                            {
                               Directory.CreateDirectory(sfile);
                            }

                        }

                        i = i + 1;
                    }
                }

                String[] sEntries;
                i = 0;
                try
                {
                    // Keeps the nine entries that sort last by name and deletes the rest, counting
                    // from the end of the sorted array. With 12 entries, indexes 11 to 3 are kept
                    // and 2, 1, 0 are deleted. Name order puts every Start file before every
                    // Update file, so Start logs go first. The new log is saved only after this,
                    // so up to ten can remain, and errors here are ignored so the log is still
                    // created.
                    sEntries = Directory.GetFileSystemEntries(sPath);

                    if (sEntries.Length > 9)
                    {
                        Array.Sort(sEntries);
                        i = 0;
                        for (int j = sEntries.Length - 1; j>=0; j--)
                        {
                            i = i + 1;
                            if (i > 9)
                            {
                                File.SetAttributes(sEntries[j], FileAttributes.Normal);
                                File.Delete(sEntries[j]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                // 기존 로그파일이 존재하면 제거한다.
                if (File.Exists(sLog))
                {
                    // Normal attributes are set first because File.Delete fails on read-only
                    // files.
                    File.SetAttributes(sLog, FileAttributes.Normal);
                    File.Delete(sLog);
                }

                //	XML문서에 성명과 버전 정보를 기록한다.
                rXmlDoc.AppendChild(xDecl);

                {
                    // Resulting shape: a root element holding an empty system element and a log
                    // element whose date attribute is the creation time in the current culture
                    // format.
                    XmlElement rXmlElementRoot = rXmlDoc.CreateElement("root");
                    {
                        XmlElement rXmlElement;
                        rXmlElement = rXmlDoc.CreateElement("system");
                        rXmlElementRoot.AppendChild(rXmlElement);

                        // Log Header를 기록한다.
                        rXmlElement = rXmlDoc.CreateElement("log");
                        {
                            XmlAttribute rXmlAttribute = rXmlDoc.CreateAttribute("date");
                            rXmlAttribute.Value = System.DateTime.Now.ToString();
                            rXmlElement.Attributes.Append(rXmlAttribute);
                        }
                        rXmlElementRoot.AppendChild(rXmlElement);

                        rXmlDoc.AppendChild(rXmlElementRoot);
                        rXmlDoc.Save(sLog);
                    }
                }
            }
            catch (Exception oEx)
            {
            }
        }

        /// <summary>
        /// XML형태의 로그기록
        /// </summary>
        /// <param name="iType">로그기록할 Type(0은 설치, 1은 업데이트)</param>
        /// <param name="strAction">로그작업</param>
        /// <param name="strMessage">로그메시지</param>
        public static void writeLog(int iType, string strAction, string strMessage)
        {
            // Returns without writing when createLogFile has not run for this type or the file was
            // removed, since the stored name then does not exist.
            try
            {
                string sLogFile;
                if (iType == 0)
                {
                    sLogFile = csGlobalProperty.StartLogFileName;
                }
                else
                {
                    sLogFile = csGlobalProperty.UpdateLogFileName;
                }
                if (!File.Exists(sLogFile))
                {
                    return;
                }
                XmlDocument xd = new XmlDocument();
                XmlElement root;
                XmlNode xNode = null;
                xd.Load(sLogFile);
                root = xd.DocumentElement;
                // "//log" finds the first log element in the document, the one createLogFile
                // wrote. If it is missing, xNode is null, the append throws and the entry is lost
                // silently.
                xNode = root.SelectSingleNode("//log");

                XmlAttribute rXmlAttribute;
                // Each entry becomes a loglist element with date and action attributes and the
                // message as text. Setting InnerText escapes markup characters in the message.
                XmlElement rXmlElement= xd.CreateElement("loglist");
                //Log내용의 시간과 메시지를 기록한다.
                rXmlAttribute = xd.CreateAttribute("date");
                rXmlAttribute.Value = System.DateTime.Now.ToString();
                rXmlElement.Attributes.Append(rXmlAttribute);

                rXmlAttribute = xd.CreateAttribute("action");
                rXmlAttribute.Value = strAction;
                rXmlElement.Attributes.Append(rXmlAttribute);

                rXmlElement.InnerText = strMessage;

                xNode.AppendChild(rXmlElement);

                // 변경된 로그내용을 파일에 저장한다.
                xd.Save(sLogFile);
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// XML로 된 로그파일에 System 정보 기록
        /// </summary>
        /// <remarks>
        /// Node : OS, Version
        /// Value : 버젼명, 버젼문자열
        /// </remarks>
        public static  void writeSystemInfo(int iType, string strNode, string strValue)
        {
            try
            {
                string sLogFile;
                if (iType == 0)
                {
                    sLogFile = csGlobalProperty.StartLogFileName;
                }
                else
                {
                    sLogFile = csGlobalProperty.UpdateLogFileName;
                }

                // Unlike writeLog, this creates the log file when none exists yet, so it can be
                // the first call for a type.
                if (sLogFile == "" || !File.Exists(sLogFile))
                {
                    createLogFile(iType);
                }

                // The name is read again because createLogFile may just have replaced the stored
                // file name.
                if (iType == 0)
                {
                    sLogFile = csGlobalProperty.StartLogFileName;
                }
                else
                {
                    sLogFile = csGlobalProperty.UpdateLogFileName;
                }
                if (!File.Exists(sLogFile))
                {
                    return;
                }
                XmlDocument xd = new XmlDocument();
                XmlElement root;
                XmlNode xNode = null;
                xd.Load(sLogFile);
                root = xd.DocumentElement;
                xNode = root.SelectSingleNode("//system");
                

                // strNode becomes the element name, so it must be a valid XML name such as "OS" or
                // "Version". Otherwise CreateElement throws and nothing is written.
                XmlElement rXmlElement = xd.CreateElement(strNode);
                rXmlElement.InnerText = strValue;
                xNode.AppendChild(rXmlElement);

                // 변경된 로그내용을 파일에 저장한다.
                xd.Save(sLogFile);
            }

            catch (Exception exp)
            {
            }
        }
    }
}
