/*
 * Writes a plain-text log file in the application data folder through one lazily created shared
 * instance. Creating the instance deletes any earlier log, so each run starts with an empty file.
 * Close drops the shared instance, so the next Instance access recreates it and clears the file
 * again.
 */
using System.IO;

namespace Dordarel.Configuration
{
    public class LogDordarel
    {
        private string path;

        private static LogDordarel instance;

        public static LogDordarel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LogDordarel();
                }
                return instance;
            }
        }

        private LogDordarel()
        {
            path = Path.Combine(ApplicationDataFolder.GetDataPath(), "Valsavan-e.Intervat.Log");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void Write(string tekst)
        {
            // The file is opened, appended to and closed on every call, so no handle stays open
            // between writes.
            File.AppendAllText(this.path, tekst + "\r\n");
        }

        public void Close()
        {
            if (instance != null)
            {
                instance = null;
            }
        }
    }
}
