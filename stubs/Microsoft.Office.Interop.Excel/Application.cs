// Stand-in for Microsoft Excel's automation objects (COM interop assembly
// Microsoft.Office.Interop.Excel): the application and its workbook collection. Excel is a host
// program that does not run on Linux and Mono; these objects keep workbooks in memory and read
// and write .xls files through NPOI (HSSF).
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The members of Excel's application object that the program calls.</summary>
    public interface _Application
    {
        Workbooks Workbooks { get; }
        void Quit();
    }

    /// <summary>One Excel instance: it owns the workbooks added or opened through it.</summary>
    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; }

        /// <summary>Closes every open workbook without saving, as Excel does with alerts off.</summary>
        public void Quit()
        {
            foreach (Workbook wb in new List<Workbook>(Workbooks.items))
            {
                wb.Close(false, Type.Missing, Type.Missing);
            }
        }
    }

    /// <summary>The open workbooks of one application.</summary>
    public class Workbooks
    {
        internal readonly List<Workbook> items = new List<Workbook>();

        /// <summary>
        /// A new workbook with one empty sheet, as Excel makes by default. Template (a template
        /// file or sheet kind in Excel) must be missing: the stand-in makes blank workbooks only.
        /// </summary>
        public Workbook Add(object Template = null)
        {
            if (Com.Given(Template))
            {
                throw new ArgumentException("Only a blank workbook can be added.", nameof(Template));
            }
            Workbook wb = new Workbook(this);
            wb.AddSheet(0);
            items.Add(wb);
            return wb;
        }

        /// <summary>
        /// Reads an .xls workbook (sheets and cell values). Only Filename is
        /// honoured; the other arguments choose Excel features (links, passwords, text import,
        /// repair) that have no counterpart here.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            string path = Path.GetFullPath(Filename);
            HSSFWorkbook hwb;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                hwb = new HSSFWorkbook(fs);
            }
            Workbook wb = new Workbook(this);
            wb.Load(hwb);
            items.Add(wb);
            return wb;
        }
    }

    /// <summary>Helpers shared by the stand-in's objects.</summary>
    internal static class Com
    {
        /// <summary>Whether an optional COM-style argument was given (not null, not Type.Missing).</summary>
        internal static bool Given(object arg)
        {
            return arg != null && !(arg is System.Reflection.Missing);
        }

        /// <summary>The error Excel raises when a method cannot run (0x800A03EC).</summary>
        internal static Exception Failed(string what)
        {
            return new System.Runtime.InteropServices.COMException(what + " failed", unchecked((int)0x800A03EC));
        }
    }
}
