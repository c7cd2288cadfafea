using System;
using IniParser;

namespace Ini
{
    public class clsINI
    {
        private string sPath;

        public clsINI(string sINIPath)
        {
            sPath = sINIPath;
        }

        // The value of Key in Section, or "" when the file, the section or the key is missing.
        public string IniReadValue(string Section, string Key)
        {
            try
            {
                return new FileIniDataParser().ReadFile(sPath)[Section][Key] ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
