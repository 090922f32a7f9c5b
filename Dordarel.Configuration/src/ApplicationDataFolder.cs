/*
 * Resolves the folder where the application keeps its data. The UserAppData setting picks the
 * per-user roaming profile or the machine-wide common application data folder, and a fixed product
 * subfolder is appended. GetDossierDataPath builds on that result with one more subfolder, and
 * both methods create what is missing.
 */
using System;
using System.IO;
using System.Configuration;

namespace Dordarel.Configuration
{
    /// <summary>
    /// Class that gets the settings/database/cache/application data path:
    /// - depends on the value of the Dordarel.Configuration setting UserAppData
    /// </summary>
    public static class ApplicationDataFolder
    {
        private static string ProductDir = "Valsavan-e.NET";

        public static string GetDataPath()
        {
            string result;
            if (Dordarel.Configuration.Properties.Settings.Default.UserAppData == true)
                result = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            else
                result = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Directory.CreateDirectory also creates any missing parent folders, so the first call
            // on a clean machine needs no setup beforehand.
            result = Path.Combine(result, ProductDir);
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }
            return result;
        }

        /// <summary>
        /// The dossier name is combined under the data folder as given. An absolute dossier path
        /// makes Path.Combine return that path alone.
        /// </summary>
        public static string GetDossierDataPath(string dossier)
        {
            string dataPath = GetDataPath();
            string dossierData = Path.Combine(dataPath, dossier);
            if (!Directory.Exists(dossierData))
            {
                Directory.CreateDirectory(dossierData);
            }
            return dossierData;
        }
    }
}
