using System;
using System.Collections.Generic;
using System.IO;

namespace OBTAFEN.Platform
{
    /// <summary>
    /// Reads a plain-text INI file ("[section]" lines, "key=value" lines, ';' or '#' comments).
    /// Section and key names are matched without regard to case. A missing file reads as empty,
    /// so every ReadString returns its default.
    /// </summary>
    public static class Ini_File
    {
        private static readonly object lockObject = new object();
        private static Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Loads the file that the following reads use.
        /// </summary>
        public static void Use(string path)
        {
            Dictionary<string, Dictionary<string, string>> loaded =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                Dictionary<string, string> current = null;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                        continue;
                    if (line[0] == '[' && line.EndsWith("]"))
                    {
                        string name = line.Substring(1, line.Length - 2).Trim();
                        if (!loaded.TryGetValue(name, out current))
                        {
                            current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            loaded.Add(name, current);
                        }
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (current == null || eq <= 0)
                        continue;
                    string key = line.Substring(0, eq).Trim();
                    string value = line.Substring(eq + 1).Trim();
                    if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                        value = value.Substring(1, value.Length - 2);
                    if (!current.ContainsKey(key))
                        current.Add(key, value);
                }
            }
            lock (lockObject)
            {
                sections = loaded;
            }
        }

        /// <summary>
        /// The value of key in section, or def when the file, the section or the key is missing.
        /// </summary>
        public static string ReadString(string section, string key, string def)
        {
            lock (lockObject)
            {
                Dictionary<string, string> keys;
                string value;
                if (sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
                    return value;
                return def;
            }
        }
    }
}
