// Stand-in for Microsoft Excel's automation objects (COM interop assembly
// Microsoft.Office.Interop.Excel): a worksheet. Its cells hold values in memory; Paste takes the
// clipboard's text the way Excel does (tabs split columns, line breaks split rows, numbers become
// numbers) and puts it at the sheet's selection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The members of Excel's worksheet object that the program calls.</summary>
    public interface _Worksheet
    {
        Range Cells { get; }
        Range UsedRange { get; }
        void Activate();
        void Paste();
    }

    /// <summary>One sheet: its name, cell values, column widths and selected cell.</summary>
    public class Worksheet : _Worksheet
    {
        /// <summary>Rows and columns of an .xls sheet.</summary>
        internal const int MaxRows = 65536, MaxColumns = 256;

        internal readonly Workbook Book;
        internal readonly string Name;
        /// <summary>Cell values keyed by row (high 32 bits) and column (low 32 bits), both from 1.</summary>
        internal readonly SortedDictionary<long, object> CellValues = new SortedDictionary<long, object>();
        /// <summary>Column widths set by AutoFit, in 1/256 of a character, keyed by column from 1.</summary>
        internal readonly Dictionary<int, int> ColumnWidths = new Dictionary<int, int>();
        private int selRow = 1, selCol = 1;

        internal Worksheet(Workbook book, string name)
        {
            Book = book;
            Name = name;
        }

        /// <summary>Every cell of the sheet.</summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRows, MaxColumns, Range.Unit.Cells); }
        }

        /// <summary>The smallest block holding every non-empty cell; A1 on an empty sheet.</summary>
        public Range UsedRange
        {
            get
            {
                if (CellValues.Count == 0)
                {
                    return new Range(this, 1, 1, 1, 1, Range.Unit.Cells);
                }
                int r0 = int.MaxValue, c0 = int.MaxValue, r1 = 0, c1 = 0;
                foreach (long key in CellValues.Keys)
                {
                    int r = (int)(key >> 32), c = (int)(key & 0xFFFFFFFF);
                    r0 = Math.Min(r0, r); r1 = Math.Max(r1, r);
                    c0 = Math.Min(c0, c); c1 = Math.Max(c1, c);
                }
                return new Range(this, r0, c0, r1 - r0 + 1, c1 - c0 + 1, Range.Unit.Cells);
            }
        }

        public void Activate()
        {
            Book.ActiveSheet = this;
        }

        /// <summary>
        /// Pastes the clipboard's text at the selected cell. Like Excel, it needs the sheet to be
        /// the active one; each line fills a row and each tab-separated field a cell, an empty
        /// field clears its cell, and a field that reads as a number is stored as one.
        /// </summary>
        public void Paste()
        {
            if (Book.ActiveSheet != this)
            {
                throw Com.Failed("Paste method of Worksheet class");
            }
            string text = Clipboard.GetText();
            if (text.EndsWith("\n"))
            {
                text = text.Substring(0, text.Length - (text.EndsWith("\r\n") ? 2 : 1));
            }
            if (text.Length == 0)
            {
                return;
            }
            string[] lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split('\t');
                for (int j = 0; j < fields.Length; j++)
                {
                    double number;
                    object value = fields[j];
                    if (fields[j].Length == 0)
                        value = null;
                    else if (double.TryParse(fields[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number) && !double.IsNaN(number) && !double.IsInfinity(number))
                        value = number;
                    SetValue(selRow + i, selCol + j, value);
                }
            }
        }

        internal void Select(int row, int col)
        {
            if (Book.ActiveSheet != this)
            {
                throw Com.Failed("Select method of Range class");
            }
            selRow = row;
            selCol = col;
        }

        internal object GetValue(int row, int col)
        {
            object value;
            CellValues.TryGetValue(Key(row, col), out value);
            return value;
        }

        internal void SetValue(int row, int col, object value)
        {
            if (row < 1 || row > MaxRows || col < 1 || col > MaxColumns)
            {
                throw Com.Failed("Setting a cell outside the sheet");
            }
            if (value == null) CellValues.Remove(Key(row, col));
            else CellValues[Key(row, col)] = value;
        }

        private static long Key(int row, int col)
        {
            return ((long)row << 32) | (uint)col;
        }
    }
}
