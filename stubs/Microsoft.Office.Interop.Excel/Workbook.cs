// Stand-in for Microsoft Excel's automation objects (COM interop assembly
// Microsoft.Office.Interop.Excel): a workbook and its sheet collection. SaveAs writes the workbook
// as a real .xls (BIFF8) file through NPOI's HSSF; Load reads one back.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>How SaveAs treats sharing; the program always keeps the current mode.</summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    /// <summary>The file format SaveAs writes; the program asks for .xls (Excel 97-2003).</summary>
    public enum XlFileFormat
    {
        xlExcel8 = 56
    }

    /// <summary>The members of Excel's workbook object that the program calls.</summary>
    public interface _Workbook
    {
        Sheets Worksheets { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    /// <summary>An open workbook: its sheets in order and the active one.</summary>
    public class Workbook : _Workbook
    {
        private readonly Workbooks owner;
        internal readonly List<Worksheet> SheetList = new List<Worksheet>();
        internal Worksheet ActiveSheet;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }

        /// <summary>
        /// Writes the workbook to Filename as .xls. The other arguments choose Excel features
        /// (other formats, passwords, sharing, recent-file list) that the stand-in does not have.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            string path = Path.GetFullPath((string)Filename);
            HSSFWorkbook hwb = new HSSFWorkbook();
            foreach (Worksheet ws in SheetList)
            {
                ISheet sheet = hwb.CreateSheet(ws.Name);
                foreach (KeyValuePair<long, object> cell in ws.CellValues)
                {
                    int r = (int)(cell.Key >> 32), c = (int)(cell.Key & 0xFFFFFFFF);
                    IRow row = sheet.GetRow(r - 1) ?? sheet.CreateRow(r - 1);
                    ICell hc = row.CreateCell(c - 1);
                    if (cell.Value is double d) hc.SetCellValue(d);
                    else hc.SetCellValue(Convert.ToString(cell.Value));
                }
                foreach (KeyValuePair<int, int> width in ws.ColumnWidths)
                {
                    sheet.SetColumnWidth(width.Key - 1, width.Value);
                }
            }
            hwb.SetActiveSheet(SheetList.IndexOf(ActiveSheet));
            hwb.SetSelectedTab(SheetList.IndexOf(ActiveSheet));
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                hwb.Write(fs);
            }
        }

        /// <summary>
        /// Closes the workbook; changes not written by SaveAs are dropped. The program saves with
        /// SaveAs and passes no arguments here.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            owner.items.Remove(this);
        }

        /// <summary>Inserts a new empty sheet at index, named SheetN with the next free N, and activates it.</summary>
        internal Worksheet AddSheet(int index)
        {
            int n = 1;
            while (SheetList.Exists(s => string.Equals(s.Name, "Sheet" + n, StringComparison.OrdinalIgnoreCase)))
            {
                n++;
            }
            Worksheet ws = new Worksheet(this, "Sheet" + n);
            SheetList.Insert(index, ws);
            ActiveSheet = ws;
            return ws;
        }

        /// <summary>Copies the sheets of an .xls workbook in: names and cell values.</summary>
        internal void Load(HSSFWorkbook hwb)
        {
            for (int i = 0; i < hwb.NumberOfSheets; i++)
            {
                ISheet sheet = hwb.GetSheetAt(i);
                Worksheet ws = new Worksheet(this, sheet.SheetName);
                SheetList.Add(ws);
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell cell in row)
                    {
                        object value = ValueOf(cell);
                        if (value != null) ws.SetValue(r + 1, cell.ColumnIndex + 1, value);
                    }
                }
            }
            ActiveSheet = SheetList[hwb.ActiveSheetIndex];
        }

        /// <summary>A cell's value as Excel hands it out: double, string, or null when blank. The
        /// program reads back only the .xls files it wrote, which hold numbers and texts.</summary>
        private static object ValueOf(ICell cell)
        {
            switch (cell.CellType)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                default: return null;
            }
        }
    }

    /// <summary>The sheets of a workbook, numbered from 1.</summary>
    public class Sheets
    {
        private readonly Workbook book;

        internal Sheets(Workbook book)
        {
            this.book = book;
        }

        public int Count
        {
            get { return book.SheetList.Count; }
        }

        /// <summary>A sheet by its 1-based number.</summary>
        public object this[object Index]
        {
            get { return book.SheetList[Convert.ToInt32(Index) - 1]; }
        }

        /// <summary>
        /// Adds a new sheet after After, a sheet of this workbook (the program passes no Before).
        /// The new sheet becomes the active one.
        /// </summary>
        public object Add(object Before, object After)
        {
            int index = book.SheetList.IndexOf((Worksheet)After);
            if (index < 0)
            {
                throw Com.Failed("Add method of Sheets class");
            }
            return book.AddSheet(index + 1);
        }
    }
}
