/*
 * Checks how Config.Instance chooses between config-file and registry settings for the XML folder
 * and the three connection strings, where the data and dossier folders go, and how the log starts
 * a new file. Config.Instance, the registry, the app settings, the user settings and the log are
 * shared by all tests, which run one at a time. So each test that changes one of them puts it back
 * in a finally block.
 */
using System;
using System.IO;
using Dordarel.Configuration;
using Microsoft.Win32;
using Xunit;

namespace Dordarel.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Only ever compared against: the tests expect Registry mode to put XmlPath and every
        /// database in this folder.
        /// </summary>
        private static readonly string elders = Path.Combine(Path.GetTempPath(), "Dordarel-elders");

        /// <summary>
        /// Runs the test with the registry value Path set to elders, then puts mode and registry back.
        /// </summary>
        private static void MetRegistryPath(Action test)
        {
            // CreateSubKey opens the key if it already exists, so a Path value that is already
            // there is kept in vorige and restored afterwards.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\VB and VBA Program Settings\Valsavan-e\Database");
            object vorige = key.GetValue("Path");
            key.SetValue("Path", elders);
            try
            {
                test();
            }
            finally
            {
                // The mode goes back to ConfigFile before the registry value is restored, so no
                // later test finds Registry mode pointing at elders.
                Config.Instance.SetConfigMode(ConfigMode.ConfigFile);
                if (vorige == null)
                    key.DeleteValue("Path");
                else
                    key.SetValue("Path", vorige);
            }
        }

        [Fact]
        public void ConfigFileModeReadsTheConfigAndRegistryModeMovesTheDatabasesToTheRegistryPath()
        {
            MetRegistryPath(() =>
            {
                Config.Instance.SetConfigMode(ConfigMode.ConfigFile);
                Assert.Equal(".", Config.Instance.XmlPath);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=BTWaangifte.mdb", Config.Instance.BtwAangifteConnectionString);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=BTWlisting.mdb", Config.Instance.BtwListingConnectionString);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=BTWintralisting.mdb", Config.Instance.BTWintralistingConnectionString);

                // Switching mode must read the settings again: the same file names are now joined
                // to the registry Path.
                Config.Instance.SetConfigMode(ConfigMode.Registry);
                Assert.Equal(elders, Config.Instance.XmlPath);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(elders, "BTWaangifte.mdb"), Config.Instance.BtwAangifteConnectionString);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(elders, "BTWlisting.mdb"), Config.Instance.BtwListingConnectionString);
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(elders, "BTWintralisting.mdb"), Config.Instance.BTWintralistingConnectionString);
            });
        }

        [Fact]
        public void AutoModeFollowsConfigFromRegistry()
        {
            // Opened here so the app setting ConfigFromRegistry can be flipped and saved where a
            // later Auto switch reads it.
            System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            MetRegistryPath(() =>
            {
                // With ConfigFromRegistry off, Auto behaves like ConfigFile and gives ".".
                Config.Instance.SetConfigMode(ConfigMode.Auto);
                Assert.Equal(".", Config.Instance.XmlPath);
                configuration.AppSettings.Settings["ConfigFromRegistry"].Value = "True";
                configuration.Save();
                try
                {
                    Config.Instance.SetConfigMode(ConfigMode.Auto);
                    Assert.Equal(elders, Config.Instance.XmlPath);
                }
                finally
                {
                    // Written back and saved even if the assertion fails, so the next Auto switch
                    // finds the setting off again.
                    configuration.AppSettings.Settings["ConfigFromRegistry"].Value = "false";
                    configuration.Save();
                }
            });
        }

        [Fact]
        public void DataFolderFollowsUserAppDataAndDossierFoldersAreMade()
        {
            // With the user setting UserAppData on, the data folder is ApplicationData plus
            // Valsavan-e.NET; turned off, it moves under CommonApplicationData.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Valsavan-e.NET"), ApplicationDataFolder.GetDataPath());
            Dordarel.Configuration.Properties.Settings.Default["UserAppData"] = false;
            try
            {
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valsavan-e.NET"), ApplicationDataFolder.GetDataPath());
            }
            finally
            {
                // Set back to true in finally, because Settings.Default is shared with later
                // tests.
                Dordarel.Configuration.Properties.Settings.Default["UserAppData"] = true;
            }

            // A fresh GUID name cannot exist beforehand, so Exists proves that GetDossierDataPath
            // created the folder; the test then deletes it.
            string dossier = ApplicationDataFolder.GetDossierDataPath("Dossier-" + Guid.NewGuid());
            Assert.True(Directory.Exists(dossier));
            Directory.Delete(dossier);
        }

        [Fact]
        public void LogWritesItsLinesAndANewInstanceStartsANewFile()
        {
            // Closing first makes the next Write begin a new file, so the read holds only this
            // test's lines, each ending in CRLF.
            LogDordarel.Instance.Close();
            LogDordarel.Instance.Write("een");
            LogDordarel.Instance.Write("twee");
            Assert.Equal("een\r\ntwee\r\n", Werkmap.Log());

            // After another Close the earlier lines are gone, and the new file holds only "drie".
            LogDordarel.Instance.Close();
            LogDordarel.Instance.Write("drie");
            Assert.Equal("drie\r\n", Werkmap.Log());
        }
    }
}
