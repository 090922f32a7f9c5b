using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Dordarel.Configuration;
using Microsoft.Data.Sqlite;
using Xunit;

// The tests share Config.Instance, the log, the registry and the working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dordarel.Tests
{
    /// <summary>
    /// A temporary working folder holding BTWaangifte.mdb and BTWintralisting.mdb, made from the
    /// shipped schema scripts and filled with the same filers, returns and listings for every test.
    /// </summary>
    public class Werkmap : IDisposable
    {
        public readonly string Pad = Path.Combine(Path.GetTempPath(), "Dordarel-" + Guid.NewGuid());
        private readonly string vorigePad = Environment.CurrentDirectory;
        private readonly string bin = AppDomain.CurrentDomain.BaseDirectory;

        public Werkmap()
        {
            Directory.CreateDirectory(Pad);
            Environment.CurrentDirectory = Pad;
            foreach (string database in new[] { "BTWaangifte", "BTWintralisting" })
                Sql(database, File.ReadAllText(Path.Combine(bin, "../../../../../Dordarel.OleDbData/src/" + database + ".sql")));

            const string aangever = "AangeverID, BTWnr_aangever, Naam, Adres, Postnr, Gemeente, eMail, Telefoonnr";
            object[] aangevers = { 1, "BE0999.888.777", "Boekhouder NV", "Markt 2", "2000", "Antwerpen", "bh@nv.be", "03/111.22.33", 2, null, "Ander", "Straat 3", "9000", "Gent", "a@b.be", "09" };
            Insert("BTWaangifte", "Aangever", aangever, aangevers);
            // 1 and 2 of filer 1, 3 of filer 2, 4 of filer 1 with both quarter and month.
            Insert("BTWaangifte", "BTWaangifte", "BTWaangifteID, AangeverID, GebruikersID, BTWnr, Naam, Kwartaal, Maand, Jaar, D3, D54, D71, D72",
                1, 1, 1, "be0123.456.789", "Jansen", 1, null, 2025, 100, 12.3456, 5, 7,
                2, 1, 2, "BE0123456789", "Jansen", null, 3, 2025, null, null, null, 12,
                3, 2, 1, "BE0123456789", "Jansen", 1, null, 2025, 1, null, null, null,
                4, 1, 1, "BE0123456789", "Jansen", 2, 6, 2025, 1, null, null, null);

            Insert("BTWintralisting", "Aangever", aangever, aangevers);
            // 1 and 2 with clients, 3 without.
            Insert("BTWintralisting", "BTWintralisting", "BTWintralistingID, AangeverID, GebruikersID, BTWnr, Kwartaal, Maand, Jaar",
                1, 1, 1, "BE0123456789", 2, null, 2025,
                2, 1, 1, "BE0123456789", null, 5, 2025,
                3, 1, 1, "BE0123456789", null, 6, 2025);
            Insert("BTWintralisting", "BTWintralistingDetail", "BTWintralistingID, BTWnr, Omzet, Code",
                1, "nl123456789B01", 10.005, "L", 1, "DE123456789", 10.005, "S",
                2, "FR123", 5, "T", 2, "EL123456789", 1, "L");
        }

        public object Sql(string database, string sql, params object[] waarden)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Pad, database + ".mdb")))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                for (int i = 0; i < waarden.Length; i++)
                    command.Parameters.AddWithValue("@" + i, waarden[i] ?? DBNull.Value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Inserts a row for each run of waarden as long as the list of columns.
        /// </summary>
        private void Insert(string database, string tabel, string kolommen, params object[] waarden)
        {
            int aantal = kolommen.Split(',').Length;
            string sql = "INSERT INTO " + tabel + " (" + kolommen + ") VALUES (" + string.Join(", ", Enumerable.Range(0, aantal).Select(i => "@" + i)) + ")";
            for (int rij = 0; rij < waarden.Length; rij += aantal)
                Sql(database, sql, waarden.Skip(rij).Take(aantal).ToArray());
        }

        /// <summary>
        /// The one XML file written here with that prefix, or null.
        /// </summary>
        public string XmlBestand(string prefix)
        {
            return Directory.GetFiles(Pad, prefix + "-*.xml").SingleOrDefault();
        }

        public static string Log()
        {
            return File.ReadAllText(Path.Combine(ApplicationDataFolder.GetDataPath(), "Valsavan-e.Intervat.Log"));
        }

        /// <summary>
        /// Runs the built program here, as a user would, and returns its exit code.
        /// </summary>
        public int Start(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Valsavan-e.Intervat.exe") + "\" " + arguments);
            startInfo.WorkingDirectory = Pad;
            startInfo.UseShellExecute = false;
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = vorigePad;
            Directory.Delete(Pad, true);
        }
    }
}
