using System;
using System.Reflection;
using Microsoft.Win32;

namespace PredatorVGAUtil
{
    public static class Util
    {
        /// <summary>
        /// Where the helper's installer records the version it installed.
        /// </summary>
        private const string HelperKey = @"Software\Alririo\PredatorVGAHelper";
        private const string AppKey = @"Software\Alririo\ZentaTia";
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunValue = "PredatorBifrost";

        public static string GetCurrentVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Empty when no helper is installed.
        /// </summary>
        public static string GetHelperInstalledVersion()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(HelperKey))
            {
                return key?.GetValue("Version") as string ?? "";
            }
        }

        /// <summary>
        /// Compares dotted numeric versions part by part, a missing part counting as 0; negative
        /// when a is older than b. An empty version is older than any other.
        /// </summary>
        public static int CompareVersions(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return (string.IsNullOrEmpty(a) ? 0 : 1) - (string.IsNullOrEmpty(b) ? 0 : 1);
            }
            string[] partsA = a.Split('.');
            string[] partsB = b.Split('.');
            for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
            {
                int result = (i < partsA.Length ? int.Parse(partsA[i]) : 0).CompareTo(i < partsB.Length ? int.Parse(partsB[i]) : 0);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        /// <summary>
        /// The main program's "SkipDisplayCardChecking" value; "1" skips the check, and a missing
        /// value does not.
        /// </summary>
        public static bool GetSkipDisplayCardChecking()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AppKey))
            {
                return key?.GetValue("SkipDisplayCardChecking") as string == "1";
            }
        }

        /// <summary>
        /// Adds or removes the running program in the user's Windows Run key.
        /// </summary>
        public static void SetEnableAutoStart(bool enable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                if (enable)
                {
                    key.SetValue(RunValue, "\"" + Assembly.GetEntryAssembly().Location + "\"");
                }
                else
                {
                    key.DeleteValue(RunValue, false);
                }
            }
        }

        public static bool GetIsEnableAutoStart()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
            {
                return key?.GetValue(RunValue) != null;
            }
        }
    }
}
