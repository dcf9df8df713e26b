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
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Writes a key to the running program's .config file, adding it when missing; the value
        /// is read back at once by ReadValue.
        /// </summary>
        public static void WriteValue(string key, string value)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
