using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OBTAFEN.Apps.Winforms.utils
{
    /// <summary>
    /// Lists the folders and the files of a folder; the files only with the extensions of the
    /// filter set last (all files until one is set).
    /// </summary>
    public static class SimpleFileManager
    {
        private static List<string> extensions = new List<string>();

        /// <summary>
        /// Extensions with their dot, e.g. ".txt"; the case does not matter.
        /// </summary>
        public static void setExtetionsFilter(List<string> exts)
        {
            extensions = exts.Select(x => x.ToLowerInvariant()).ToList();
        }

        internal static DirectoryInfo[] Folders(string path)
        {
            return new DirectoryInfo(path).GetDirectories().OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        internal static FileInfo[] Files(string path)
        {
            return new DirectoryInfo(path).GetFiles()
                .Where(x => extensions.Count == 0 || extensions.Contains(x.Extension.ToLowerInvariant()))
                .OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToArray();
        }
    }
}
