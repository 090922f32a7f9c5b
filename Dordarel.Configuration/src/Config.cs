/*
 * Provides one shared Config that hands out an XML folder path and three database connection
 * strings. It reads them from the executable's configuration file, or, in Registry mode, takes the
 * folder from a Path value under the current user's registry key. The mode starts as ConfigFile
 * and changes only through SetConfigMode, so callers wanting registry or automatic selection must
 * call it before reading any property. Each property read opens the exe configuration again rather
 * than caching it.
 */
using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace Dordarel.Configuration
{
    public enum ConfigMode { Registry, ConfigFile, Auto }
    
    public class Config
    {
        /// <summary>
        /// Built once by the static constructor, so every caller shares the same instance and the
        /// same mode.
        /// </summary>
        private static readonly Config instance;
        ConfigMode configMode = ConfigMode.ConfigFile;

        private Config()
        {
        }

        static Config()
        {
            instance = new Config();
        }

        public static Config Instance
        {
            get { return instance; }
        }

        public string XmlPath
        {
            get 
            {
                // In Registry mode the registry Path value itself is the XML location; otherwise
                // the AangifteXmlPath app setting is returned exactly as stored.
                if (configMode == ConfigMode.Registry)
                    return GetPathFromRegistry();
                else
                {
                    System.Configuration.Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    return exeConfig.AppSettings.Settings["AangifteXmlPath"].Value;
                }
            }
        }

        public string BtwAangifteConnectionString
        {
            get
            {
                //substitute dsn with full path to BTWaangifte.mdb
                if (configMode == ConfigMode.Registry)
                {
                    string connectionStringFromConfig = GetBtwAangifteConnectionStringFromConfig();
                    // Example: "Provider=P;Data Source=C:\old\BTWaangifte.mdb" splits into first
                    // "Provider=P;Data Source=" and second "BTWaangifte.mdb". With registry Path
                    // "D:\data", the result is "Provider=P;Data Source=D:\data\BTWaangifte.mdb",
                    // which keeps the file name and swaps only its folder.
                    int pos = connectionStringFromConfig.IndexOf("Data Source=");
                    string first = connectionStringFromConfig.Substring(0, pos + "Data Source=".Length);
                    string second = Path.GetFileName(connectionStringFromConfig.Substring(pos + "Data Source=".Length));
                    string third = Path.Combine(GetPathFromRegistry(), second);
                    return first + third;
                }
                else
                {
                    return GetBtwAangifteConnectionStringFromConfig();
                }
            }
        }

        public string BtwListingConnectionString
        {
            get
            {
                if (configMode == ConfigMode.Registry)
                {
                    // Same folder substitution as for the aangifte string, applied to the listing
                    // connection string.
                    string connectionStringFromConfig = GetBtwListingConnectionStringFromConfig();
                    int pos = connectionStringFromConfig.IndexOf("Data Source=");
                    string first = connectionStringFromConfig.Substring(0, pos + "Data Source=".Length);
                    string second = Path.GetFileName(connectionStringFromConfig.Substring(pos + "Data Source=".Length));
                    string third = Path.Combine(GetPathFromRegistry(), second);
                    return first + third;
                }
                else
                {
                    return GetBtwListingConnectionStringFromConfig();
                }
            }
        }

        public string BTWintralistingConnectionString
        {
            get
            {
                if (configMode == ConfigMode.Registry)
                {
                    // Same folder substitution again, for the intralisting connection string.
                    string connectionStringFromConfig = GetBTWintralistingConnectionStringFromConfig();
                    int pos = connectionStringFromConfig.IndexOf("Data Source=");
                    string first = connectionStringFromConfig.Substring(0, pos + "Data Source=".Length);
                    string second = Path.GetFileName(connectionStringFromConfig.Substring(pos + "Data Source=".Length));
                    string third = Path.Combine(GetPathFromRegistry(), second);
                    return first + third;
                }
                else
                {
                    return GetBTWintralistingConnectionStringFromConfig();
                }
            }
        }
        
        /// <summary>
        /// Each of these three helpers reads one named connection string. If the name is absent,
        /// the collection indexer returns null and reading ConnectionString throws.
        /// </summary>
        private string GetBtwListingConnectionStringFromConfig()
        {
            System.Configuration.Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            return exeConfig.ConnectionStrings.ConnectionStrings["Dordarel.Data.Properties.Settings.BTWlistingConnectionString"].ConnectionString;
        }

        private string GetBTWintralistingConnectionStringFromConfig()
        {
            System.Configuration.Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            return exeConfig.ConnectionStrings.ConnectionStrings["Dordarel.Data.Properties.Settings.BTWintralistingConnectionString"].ConnectionString;
        }

        private string GetBtwAangifteConnectionStringFromConfig()
        {
            System.Configuration.Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            return exeConfig.ConnectionStrings.ConnectionStrings["Dordarel.Data.Properties.Settings.BTWaangifteConnectionString"].ConnectionString;
        }

        public void SetConfigMode(ConfigMode configMode)
        {
            // Auto is resolved once, here, into Registry or ConfigFile, so the stored mode is
            // never Auto. The ConfigFromRegistry app setting must exist and parse as a boolean;
            // lowering the case first also accepts values such as "TRUE".
            if (configMode == ConfigMode.Auto)
            {
                System.Configuration.Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                bool configFromRegistry = Boolean.Parse(exeConfig.AppSettings.Settings["ConfigFromRegistry"].Value.ToLower());
                if(configFromRegistry)
                    this.configMode = ConfigMode.Registry;
                else
                    this.configMode = ConfigMode.ConfigFile;
            }
            else
            {
                this.configMode = configMode;
            }
        }

        private string GetPathFromRegistry()
        {
            string registryValue = GetStringKeyFromObject("Path");
            // An empty registry value falls back to the current working directory.
            if (registryValue == null || registryValue == String.Empty) registryValue = @".\";
            return registryValue;
        }

        private string GetStringKeyFromObject(string key)
        {
            // GetKeyFromRegistry returns null for a missing key or value name, so both end in this
            // exception.
            string keyStringFromRegistry = GetKeyFromRegistry(key) as string;
            if (keyStringFromRegistry == null)
            {
                throw new InvalidCastException("Key: " + key + " is not of type string");
            }
            else
                return keyStringFromRegistry;

        }

        private object GetKeyFromRegistry(string key)
        {
            using (RegistryKey regKey = GetDatabaseRegistryKey())
            {
                // OpenSubKey returns null when the subkey does not exist, which is passed on as a
                // null value. The using block disposes the key after each single read.
                return regKey == null ? null : regKey.GetValue(key);
            }
        }

        RegistryKey GetDatabaseRegistryKey()
        {
            // Opened read-only under HKEY_CURRENT_USER, so the values are per user.
            return Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\Valsavan-e\Database");
        }
    }
}
