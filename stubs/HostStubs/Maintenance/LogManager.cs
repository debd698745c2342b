// Stand-in for the host's Maintenance library (not available): LogManager holds the file the
// library's own log goes to.
using System.IO;

namespace Maintenance
{
    public static class LogManager
    {
        public static string Filename { get; private set; }

        public static void SetFilename(string filename)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
            Filename = filename;
        }
    }
}
