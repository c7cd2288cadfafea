using Microsoft.Win32;

namespace Procs
{
    public class OSClass
    {
        // The Windows name of HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion, CurrentVersion;
        // an unknown value is returned as it is, and "" when there is none.
        public static string getOSInfo()
        {
            string sVersion = "";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                if (key != null)
                {
                    sVersion = key.GetValue("CurrentVersion", "").ToString();
                }
            }

            switch (sVersion)
            {
                case "5.1": return "XP";
                case "6.0": return "Vista";
                case "6.1": return "7";
                case "6.2": return "8";
                case "6.3": return "8.1";
                default: return sVersion;
            }
        }
    }
}
