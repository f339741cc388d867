// Stand-in for Microsoft's ReportViewer for Windows Forms (Microsoft.Reporting.WinForms): what a
// rendered report holds, and where it goes on the page. The content is the report's title, the
// pictures that parameters point at (when external images are enabled), the parameters as
// "name: value" lines and each data source's rows; a data source of one row is listed field by
// field, a longer one as a table with a column per field. The layout puts this on A4 pages, in
// points, measuring text through whichever painter (PDF or image) asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    internal sealed class ReportContent : IDisposable
    {
        internal sealed class Table
        {
            internal string Name;
            internal string[] Fields;
            internal List<string[]> Rows = new List<string[]>();
        }

        internal readonly string Title;
        internal readonly List<string> ParameterLines = new List<string>();
        internal readonly List<Image> Pictures = new List<Image>();
        internal readonly List<Table> Tables = new List<Table>();

        internal ReportContent(string title, IEnumerable<ReportParameter> parameters, IEnumerable<ReportDataSource> sources, bool externalImages)
        {
            Title = title;
            foreach (ReportParameter p in parameters)
            {
                ParameterLines.Add(p.Name + ": " + p.Value);
                Image picture = externalImages ? ExternalImage(p.Value) : null;
                if (picture != null) Pictures.Add(picture);
            }
            foreach (ReportDataSource source in sources)
            {
                Tables.Add(TableOf(source));
            }
        }

        public void Dispose()
        {
            foreach (Image picture in Pictures) picture.Dispose();
        }

        /// <summary>The picture a file: URL names, or null when it names none that loads.</summary>
        private static Image ExternalImage(string value)
        {
            Uri uri;
            if (value == null || !Uri.TryCreate(value, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                return null;
            }
            string path = uri.LocalPath;
            if (Path.DirectorySeparatorChar == '/')
            {
                path = path.Replace('\\', '/');
            }
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The rows of a data source with the fields of its items: every public property that
        /// holds a single value (collections are not report fields). A value whose getter fails
        /// shows as #Error, as in ReportViewer.
        /// </summary>
        private static Table TableOf(ReportDataSource source)
        {
            Table table = new Table { Name = source.Name };
            object list = ListBindingHelper.GetList(source.Value);
            List<PropertyDescriptor> fields = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(source.Value))
            {
                if (p.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)) fields.Add(p);
            }
            table.Fields = fields.ConvertAll(p => p.Name).ToArray();
            IEnumerable rows = list is IEnumerable && !(list is string) ? (IEnumerable)list : new[] { list };
            foreach (object row in rows)
            {
                if (row == null) continue;
                string[] cells = new string[fields.Count];
                for (int i = 0; i < fields.Count; i++)
                {
                    try
                    {
                        cells[i] = Convert.ToString(fields[i].GetValue(row), CultureInfo.CurrentCulture);
                    }
                    catch (Exception)
                    {
                        cells[i] = "#Error";
                    }
                }
                table.Rows.Add(cells);
            }
            return table;
        }
    }

    /// <summary>One thing to draw: a line of text clipped to its box, or a picture filling it.</summary>
    internal struct DrawOp
    {
        internal int Page;
        internal double X, Y, W, H;
        internal string Text;
        internal bool Bold;
        internal double Size;
        internal Image Picture;
    }

    internal sealed class ReportLayout
    {
        internal const double PageWidth = 595.28, PageHeight = 841.89, Margin = 36;
        private const double TitleSize = 16, HeadingSize = 11, BodySize = 9, Gap = 8;
        private const double ContentWidth = PageWidth - 2 * Margin;

        internal readonly List<DrawOp> Ops = new List<DrawOp>();
        internal int Pages = 1;
        /// <summary>How far down the last page the content reaches, bottom margin included.</summary>
        internal double Height;

        private readonly Func<string, bool, double, double> measure;
        private readonly double pageHeight;
        private double y = Margin;

        /// <param name="measure">Width of a text in points, given bold and size.</param>
        /// <param name="pageHeight">Page height in points; infinite puts everything on one page.</param>
        internal ReportLayout(ReportContent content, Func<string, bool, double, double> measure, double pageHeight)
        {
            this.measure = measure;
            this.pageHeight = pageHeight;
            Lines(content.Title, true, TitleSize);
            y += Gap;
            foreach (Image picture in content.Pictures)
            {
                double w = picture.Width * 72.0 / Dpi(picture.HorizontalResolution), h = picture.Height * 72.0 / Dpi(picture.VerticalResolution);
                double scale = Math.Min(1, Math.Min(ContentWidth / w, (PageHeight - 2 * Margin) / h));
                Room(h * scale);
                Ops.Add(new DrawOp { Page = Pages - 1, X = Margin, Y = y, W = w * scale, H = h * scale, Picture = picture });
                y += h * scale + Gap;
            }
            Lines("Parameters", true, HeadingSize);
            foreach (string line in content.ParameterLines) Lines(line, false, BodySize);
            foreach (ReportContent.Table table in content.Tables)
            {
                y += Gap;
                Lines(table.Name ?? "", true, HeadingSize);
                if (table.Rows.Count == 1)
                {
                    for (int i = 0; i < table.Fields.Length; i++) Lines(table.Fields[i] + ": " + table.Rows[0][i], false, BodySize);
                    continue;
                }
                Row(table.Fields, true);
                foreach (string[] row in table.Rows) Row(row, false);
            }
            Height = y + Margin;
        }

        /// <summary>A picture's resolution; a file that states none (JFIF's bare aspect ratio) counts as 96 dpi.</summary>
        private static double Dpi(float resolution)
        {
            return resolution > 10 ? resolution : 96;
        }

        /// <summary>Starts a new page when h points no longer fit on this one.</summary>
        private void Room(double h)
        {
            if (y + h > pageHeight - Margin && y > Margin)
            {
                Pages++;
                y = Margin;
            }
        }

        /// <summary>A text broken into lines at its line breaks and, word by word, at the content width.</summary>
        private void Lines(string text, bool bold, double size)
        {
            foreach (string paragraph in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && measure(longer, bold, size) > ContentWidth)
                    {
                        Line(line, bold, size);
                        longer = word;
                    }
                    while (longer.Length > 1 && measure(longer, bold, size) > ContentWidth)
                    {
                        int fit = longer.Length - 1;
                        while (fit > 1 && measure(longer.Substring(0, fit), bold, size) > ContentWidth) fit--;
                        Line(longer.Substring(0, fit), bold, size);
                        longer = longer.Substring(fit);
                    }
                    line = longer;
                }
                Line(line, bold, size);
            }
        }

        private void Line(string text, bool bold, double size)
        {
            double h = size * 1.4;
            Room(h);
            Ops.Add(new DrawOp { Page = Pages - 1, X = Margin, Y = y, W = ContentWidth, H = h, Text = text, Bold = bold, Size = size });
            y += h;
        }

        /// <summary>A table row: one cell per column, the columns sharing the content width.</summary>
        private void Row(string[] cells, bool bold)
        {
            double h = BodySize * 1.4, w = ContentWidth / Math.Max(1, cells.Length);
            Room(h);
            for (int i = 0; i < cells.Length; i++)
            {
                Ops.Add(new DrawOp { Page = Pages - 1, X = Margin + i * w, Y = y, W = w, H = h, Text = cells[i], Bold = bold, Size = BodySize });
            }
            y += h;
        }
    }
}
