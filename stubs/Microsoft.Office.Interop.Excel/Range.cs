// Stand-in for Microsoft Excel's automation objects (COM interop assembly
// Microsoft.Office.Interop.Excel): a range, a block of cells of one worksheet, seen as cells, as
// rows or as columns.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        /// <summary>What Count counts and AutoFit fits: cells, rows or columns.</summary>
        internal enum Unit { Cells, Rows, Columns }

        private readonly Worksheet sheet;
        private readonly int row, col, rows, cols;
        private readonly Unit unit;

        internal Range(Worksheet sheet, int row, int col, int rows, int cols, Unit unit)
        {
            this.sheet = sheet;
            this.row = row;
            this.col = col;
            this.rows = rows;
            this.cols = cols;
            this.unit = unit;
        }

        /// <summary>The cell at RowIndex, ColumnIndex counted from this range's top-left cell (1, 1).</summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = row + Convert.ToInt32(RowIndex) - 1, c = col + Convert.ToInt32(ColumnIndex) - 1;
                if (r < 1 || r > Worksheet.MaxRows || c < 1 || c > Worksheet.MaxColumns)
                {
                    throw Com.Failed("Cells of Range class");
                }
                return new Range(sheet, r, c, 1, 1, Unit.Cells);
            }
        }

        /// <summary>A single cell's value (double, string, or null when empty); the program reads one cell at a time.</summary>
        public object Value
        {
            get { return sheet.GetValue(row, col); }
        }

        /// <summary>The number of the range's first row on its sheet.</summary>
        public int Row
        {
            get { return row; }
        }

        /// <summary>The number of the range's first column on its sheet.</summary>
        public int Column
        {
            get { return col; }
        }

        public Range Rows
        {
            get { return new Range(sheet, row, col, rows, cols, Unit.Rows); }
        }

        public Range Columns
        {
            get { return new Range(sheet, row, col, rows, cols, Unit.Columns); }
        }

        public int Count
        {
            get { return unit == Unit.Rows ? rows : unit == Unit.Columns ? cols : rows * cols; }
        }

        /// <summary>Makes this range's top-left cell the sheet's selection (the sheet must be active).</summary>
        public void Select()
        {
            sheet.Select(row, col);
        }

        /// <summary>
        /// Sets each column of the range to the width of its longest shown value plus one
        /// character (East Asian characters count twice, as they are drawn double width); a
        /// column with no values goes back to the standard width. Only column ranges fit here.
        /// </summary>
        public void AutoFit()
        {
            if (unit != Unit.Columns)
            {
                throw Com.Failed("AutoFit method of Range class");
            }
            Dictionary<int, int> longest = new Dictionary<int, int>();
            foreach (KeyValuePair<long, object> cell in sheet.CellValues)
            {
                int r = (int)(cell.Key >> 32), c = (int)(cell.Key & 0xFFFFFFFF);
                if (r < row || r >= row + rows || c < col || c >= col + cols) continue;
                string shown = Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
                int width = 0;
                foreach (char ch in shown)
                {
                    width += ch >= '\u2E80' ? 2 : 1;
                }
                int known;
                longest.TryGetValue(c, out known);
                longest[c] = Math.Max(known, width);
            }
            for (int c = col; c < col + cols; c++)
            {
                int width;
                if (longest.TryGetValue(c, out width)) sheet.ColumnWidths[c] = Math.Min(255, width + 1) * 256;
                else sheet.ColumnWidths.Remove(c);
            }
        }
    }
}
