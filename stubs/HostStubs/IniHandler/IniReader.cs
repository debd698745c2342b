// Stand-in for IniHandler.IniReader, the INI file reader/writer the program and the recorder use:
// "[Section]" lines and "key=value" lines below them; section and key names are matched without
// regard to case (as Windows' profile functions do). Every call reads the file anew, so several
// readers of one file (in one process or several) see each other's writes; Write keeps all other
// lines and creates the file, the section or the key as needed.
using System;
using System.Collections.Generic;
using System.IO;

namespace IniHandler
{
    public class IniReader
    {
        static readonly object fileLock = new object();
        readonly string filename;

        public IniReader(string filename)
        {
            this.filename = filename;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int idx = FindKey(lines, section, key, out _);
                return idx < 0 ? defaultValue : ValueOf(lines[idx]);
            }
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(section, key, "").Trim(), out value) ? value : defaultValue;
        }

        public bool ReadBoolean(string section, string key, bool defaultValue)
        {
            string value = ReadString(section, key, "").Trim().ToLowerInvariant();
            if (value == "true" || value == "1" || value == "yes")
                return true;
            if (value == "false" || value == "0" || value == "no")
                return false;
            return defaultValue;
        }

        public void Write(string section, string key, string value)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int sectionEnd;
                int idx = FindKey(lines, section, key, out sectionEnd);
                string line = key + "=" + value;
                if (idx >= 0)
                    lines[idx] = line;
                else if (sectionEnd >= 0)
                    lines.Insert(sectionEnd, line);
                else
                {
                    lines.Add("[" + section + "]");
                    lines.Add(line);
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
                Directory.CreateDirectory(dir);
                File.WriteAllLines(filename, lines);
            }
        }

        public void Write(string section, string key, int value)
        {
            Write(section, key, value.ToString());
        }

        public void Write(string section, string key, bool value)
        {
            Write(section, key, value ? "True" : "False");
        }

        List<string> ReadLines()
        {
            return File.Exists(filename) ? new List<string>(File.ReadAllLines(filename)) : new List<string>();
        }

        static string ValueOf(string line)
        {
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Index of the key's line, or -1; sectionEnd is where a new key of the section goes (after
        /// its last non-empty line), or -1 when the section is not in the file.
        /// </summary>
        static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string t = lines[i].Trim();
                if (t.StartsWith("[") && t.EndsWith("]"))
                {
                    inSection = string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                    continue;
                }
                if (!inSection || t.Length == 0 || t.StartsWith(";"))
                    continue;
                sectionEnd = i + 1;
                int eq = t.IndexOf('=');
                if (eq > 0 && string.Equals(t.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
