using System;
using System.Collections.Generic;

using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace OBTAFEN.Apps.Report
{
    class PDFMerger
    {
        /// <summary>
        /// Files are merged in list order, every page of each; the output needs at least one
        /// page, so an empty list cannot be saved.
        /// </summary>
        public static void Merge(List<string> iFileNames, string oFileName)
        {
            PdfDocument outDoc = null;
            PdfDocument inDoc = null;
            try
            {
                outDoc = new PdfDocument();
                for (int curFile = 0; curFile < iFileNames.Count; curFile++)
                {
                    // Import mode lets the pages be copied into another document.
                    inDoc = PdfReader.Open(iFileNames[curFile], PdfDocumentOpenMode.Import);
                    for (int curPage = 0; curPage < inDoc.PageCount; curPage++)
                    {
                        outDoc.AddPage(inDoc.Pages[curPage]);
                    }
                    // Closed before the next file, so the source can be deleted once the merge
                    // is saved.
                    inDoc.Close();
                    inDoc = null;
                }
                outDoc.Save(oFileName);
            }
            finally
            {
                if (inDoc != null)
                {
                    inDoc.Close();
                }
                if (outDoc != null)
                {
                    outDoc.Close();
                }
            }
        }
    }
}
