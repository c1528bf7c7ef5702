using System.Text.Json;
using System.Text.Json.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Shell;

using ZentaTia.Models;

using PredatorVGAUtil;

namespace ZentaTia.Utilities
{
    /// <summary>
    /// 统一的管理 应用程序参数的类
    /// 
    /// Flow: 创建类的实例 -> 加载程序参数 -> 设置界面（获取程序参数）-> 保存程序参数
    /// 
    /// </summary>
    public class AppSettingsTool
    {
        public static AppSettingsTool _manager;

        /// <summary>
        /// Lazy singleton without locking; it is meant for use from the UI thread.
        /// </summary>
        public static AppSettingsTool Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new AppSettingsTool();
                }
                return _manager;
            }
        }

        /// <summary>
        /// Reads the shared static settings, so every instance of this class sees the same data.
        /// </summary>
        public AppConfigModel GlobalSettings => AppConfigModel.GlobalSettings;

        public bool LoadDefaultAppSettings()
        {
            AppConfigModel.CreateDefaultSettings();
            return true;
        }

        /// <summary>
        /// Reads Settings.json into GlobalSettings, or creates the defaults when there is no file.
        /// </summary>
        public bool LoadAppSettings()
        {
            string filePath = Path.Combine(AppPathUtility.AppDataFolder, "Settings.json");
            if (!File.Exists(filePath))
            {
                return LoadDefaultAppSettings();
            }
            AppConfigModel.GlobalSettings = JsonSerializer.Deserialize<AppConfigModel>(File.ReadAllText(filePath), SerializationOptions());
            return true;
        }

        /// <summary>
        /// Enums are written as names rather than numbers, so loading the file needs the same string
        /// enum converter.
        /// </summary>
        private static JsonSerializerOptions SerializationOptions()
        {
            JsonSerializerOptions serializationOptions = new JsonSerializerOptions() { WriteIndented = true };
            serializationOptions.Converters.Add(new JsonStringEnumConverter());
            return serializationOptions;
        }

        public bool SaveAppSettings()
        {
            string szJsonSetting = JsonSerializer.Serialize(AppConfigModel.GlobalSettings, SerializationOptions());
            string filePath = Path.Combine(AppPathUtility.AppDataFolder, "Settings.json");
            // Overwrites the whole file; an I/O failure throws out of this method, so the true it
            // returns only means the write went through.
            File.WriteAllText(filePath, szJsonSetting);

            return true;
        }
    }
}
