using System;
using System.Configuration;

namespace Stone.Common
{
    /// <summary>
    /// 读写应用程序配置文件(appSettings)
    /// </summary>
    public class MyAppconfig
    {
        /// <summary>
        /// Reads a key of the running program's appSettings; null when the key is not there.
        /// </summary>
        public static string ReadValue(string key)
        {
            // The file is opened anew each time, so a value written by WriteValue is read back
            // at once.
            KeyValueConfigurationElement setting = Open().AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        /// <summary>
        /// Writes a key to the running program's .config file, adding it when missing.
        /// </summary>
        public static void WriteValue(string key, string value)
        {
            Configuration config = Open();
            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
        }

        private static Configuration Open()
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }
    }
}
