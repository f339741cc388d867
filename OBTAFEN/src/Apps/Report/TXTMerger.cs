using System;
using System.Collections.Generic;
using System.IO;

namespace OBTAFEN.Apps.Report
{
    class TXTMerger
    {
        /// <summary>
        /// Files are merged in list order, each report followed by an empty line; an empty list
        /// saves an empty file.
        /// </summary>
        public static void Merge(List<string> iFileNames, string oFileName)
        {
            StreamWriter sw = null;
            try
            {
                // Created or truncated, so a merge never keeps the tail of an older file of the
                // same name.
                sw = new StreamWriter(oFileName, false);
                for (int curFile = 0; curFile < iFileNames.Count; curFile++)
                {
                    sw.Write(File.ReadAllText(iFileNames[curFile]));
                    sw.WriteLine();
                }
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }
    }
}
