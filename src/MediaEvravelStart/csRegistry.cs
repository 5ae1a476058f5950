using System;
using Microsoft.Win32;

namespace MediaEvravelStart
{
    /// <summary>
    /// Reads values from the registry for the update checks.
    /// </summary>
    public class csRegistry
    {
        /// <summary>
        /// Reads sValueName under the full key path sKeyPath (such as HKEY_USERS\.DEFAULT\...).
        /// bResult is true when the value was found; otherwise "" is returned.
        /// </summary>
        public string GET_Registry(string sKeyPath, string sValueName, ref bool bResult)
        {
            try
            {
                object oValue = Registry.GetValue(sKeyPath, sValueName, null);
                bResult = oValue != null;
                return bResult ? oValue.ToString() : "";
            }
            catch (Exception)
            {
                bResult = false;
                return "";
            }
        }
    }
}
