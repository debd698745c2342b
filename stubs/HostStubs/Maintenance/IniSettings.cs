// Stand-in for the host's Maintenance library (not available): IniSettings holds the folder the
// application keeps its data in and the instance number of this process (its -id=N argument).
using System;
using System.IO;
using System.Linq;

namespace Maintenance
{
    public static class IniSettings
    {
        public static string AppDataPath { get; private set; }

        /// <summary>
        /// The N of a "-id=N" command line argument, 0 when there is none.
        /// </summary>
        public static int InstanceId
        {
            get
            {
                string arg = Environment.GetCommandLineArgs().FirstOrDefault(a => a.StartsWith("-id=", StringComparison.OrdinalIgnoreCase));
                int id;
                return arg != null && int.TryParse(arg.Substring(4), out id) ? id : 0;
            }
        }

        public static void SetAppDataPath(string path)
        {
            Directory.CreateDirectory(path);
            AppDataPath = path;
        }
    }
}
