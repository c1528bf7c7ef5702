using System;
using System.IO;

namespace PredatorVGAUtil
{
    /// <summary>
    /// Folders of the programs' own data under the user's local application data; each is created
    /// when first asked for.
    /// </summary>
    public static class AppPathUtility
    {
        /// <summary>
        /// Process name of the on-screen display program, without ".exe".
        /// </summary>
        public const string PredatorVGAOSDName = "PredatorVGAOSD";

        public static string AppDataFolder => Folder("");

        public static string LogFolder => Folder("Logs");

        public static string PresetsFolder => Folder("Presets");

        private static string Folder(string name)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Alririo", "ZentaTia", name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
