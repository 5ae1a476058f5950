/*
 * Decides the server address that the download and connection checks use. Web_User_Detect prefers
 * server.dat beside the executable, decoded with g_WS_Decrypt, and falls back to the sitename key
 * of the install INI. It then derives csInfo.ServerName and csInfo.ServerSite from that base.
 * g_WS_Encrypt and g_WS_Decrypt are inverses over one layout: "V", one random hex digit per
 * character, "X" padding to 33 characters, then two hex digits per encoded character.
 */
using System;
using System.Text;

namespace MediaEvravelStart
{
    class csServerInfo
    {
        //서버정보 체크
        public void Web_User_Detect()
        {
            string sServerURL;

            string Server_path = System.Windows.Forms.Application.StartupPath + "\\server.dat";

            if(System.IO.File.Exists(Server_path))
            {
                string S_Server = System.IO.File.ReadAllText(Server_path).Trim();
                // Trimmed so a trailing newline in the file cannot shift the fixed offsets the
                // decoder relies on.
                sServerURL = g_WS_Decrypt(S_Server);
            }
            else
            {
                sServerURL = csINI.getINI("userinfo", "sitename");
            }

            csInfo.ServerName = sServerURL + "/MediaEvravel";
            csInfo.ServerSite = csInfo.ServerName + "/Update";

        }


        private string g_WS_Decrypt(string CypherText)
        {
            string ReturnValue = "";
            int n;
            string strHex;
            string strRnd;
            int i;
            int iValue;
            int iRandVal;

            // Character n, counted from 1, is read from the hex pair at PassWord index 2n-1, which
            // skips the pad at position 32. Its key digit is CypherText[n], right after the
            // leading "V". With key 3 and pair "74" at n = 1: 116 - 1 - (47 + 3) % 57 = 65, which
            // is "A".
            string PassWord = CypherText.Substring(32, CypherText.Length - 32);

            for (n = 1; n < PassWord.Length / 2 + 1; n++)
            {
                strHex = PassWord.Substring(n * 2-1, 2);
                strRnd = CypherText.Substring(n , 1);
                i = C_HexInt(strHex);
                iValue = i - n;
                iRandVal = 47 + C_HexInt(strRnd);
                i = iRandVal % 57;
                i = iValue - i;
                ReturnValue = ReturnValue + Microsoft.VisualBasic.Strings.Chr(i);
            }

            return ReturnValue;
        }

        private string g_WS_Encrypt(string sPlainText)
        {
            string result;
            try
            {
                int[] iAry;
                int i;
                string strParam;
                int iPlainText;
                string strMsg;
                int n;

                string[] strAry;
                string[] index;
                System.Random rnd;

                // The arrays hold 32 slots, so a plaintext longer than 31 characters throws and
                // the method returns "".
                iAry = new int[32];
                index = new string[32];

                strAry = new string[32];
                // Seeded from the current millisecond, so the key digits change between calls.
                rnd = new System.Random(System.DateTime.Now.Millisecond);

                //암호화에 사용할 난수발생
                for (n = 1; n < 32; n++)
                {
                    //0~1000 => 783  => 0.783 * 16 => 12.512 => int 12
                    i=(int)((rnd.Next(0, 1000) / 1000f) * 16);

                    //0~16 => 16진수 
                    strParam =Microsoft.VisualBasic.Conversion.Hex(i);

                    //나중에 확률해야할 난수
                    iAry[n] = i;

                    //index
                    index[n] = strParam;
                }

                //sPlainText => 비밀번호
                //sPlainText을 Ascii code값으로 변환
                for (n = 1; n < sPlainText.Length + 1; n++)
                {
                    // Each character code is raised by (key + 47) % 57 and by its 1-based
                    // position. That offset is 47 to 56 for keys 0 to 9 and 0 to 5 for keys 10 to
                    // 15. With key 3, "A" at position 1 becomes 65 + 50 + 1 = 116, hex "74".
                    iPlainText = Microsoft.VisualBasic.Strings.Asc(sPlainText.Substring(n - 1, 1));
                    i = iAry[n] + 47;
                    i = i % 57;
                    iPlainText = iPlainText + i;
                    //인덱스 번호에 될때는 n를 더함
                    iPlainText = iPlainText + n;

                    strAry[n] = Microsoft.VisualBasic.Conversion.Hex(iPlainText);
                }

                //V + 난수(인덱스 번호)
                strMsg = "V";
                for (n = 1; n < sPlainText.Length + 1; n++)
                {
                    strMsg = strMsg + index[n];
                }

                //빈자리 X로 채움
                i = 32 - strMsg.Length + 1;

                for (n = 0; n < i; n++)
                {
                    strMsg = strMsg + "X";
                }

                //username(비밀번호)가 들어가는 문자열
                for (n = 1; n < 32; n++)
                {
                    if (strAry[n] != null)
                    {
                        strMsg = strMsg + strAry[n];
                    }
                }

                //문자열 길이확인
                i = strMsg.Length;

                result = strMsg;
            }
            catch (Exception exp)
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Converts a hex string by comparing it with VB Hex output for 0 to 254, which is
        /// uppercase with no leading zero. A string with no match gives 0.
        /// </summary>
        private int C_HexInt(string sHex)
        {
            int iNum =0;
            
            for (int n = 0; n < 255; n++)
            {
                if (Microsoft.VisualBasic.Conversion.Hex(n) == sHex)
                {
                    iNum = n;
                    break;
                }
            }
            return iNum;
        }

    }
}
