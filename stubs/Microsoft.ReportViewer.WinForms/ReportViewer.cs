// Stand-in for Microsoft's ReportViewer for Windows Forms (Microsoft.Reporting.WinForms): the
// viewer, its LocalReport, report data sources and report parameters, as the program uses them to
// export a report without showing it. LocalReport.Render writes the report's parameters and the
// rows of its data sources into the format asked for: "PDF", or "Image" with the DeviceInfo's
// OutputFormat (JPEG or GIF).
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>The report viewer; the program only builds it to reach its local report.</summary>
    public class ReportViewer : IDisposable
    {
        public ReportViewer()
        {
            LocalReport = new LocalReport();
        }

        public LocalReport LocalReport { get; }

        public string Name { get; set; }

        public void Dispose()
        {
            LocalReport.Dispose();
        }
    }

    /// <summary>A report processed and rendered by the program itself, not by a report server.</summary>
    public sealed class LocalReport : IDisposable
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();
        private bool disposed;

        /// <summary>Manifest name of the report definition; its last part titles the rendered report.</summary>
        public string ReportEmbeddedResource { get; set; }

        /// <summary>Whether parameters that point at image files (file: URLs) bring their pictures in.</summary>
        public bool EnableExternalImages { get; set; }

        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        /// <summary>Sets parameter values; a name set again takes the new value.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
            {
                this.parameters.RemoveAll(q => string.Equals(q.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                this.parameters.Add(p);
            }
        }

        /// <summary>
        /// Renders the report: format "PDF", or "Image" with deviceInfo such as
        /// &lt;DeviceInfo&gt;&lt;OutputFormat&gt;JPEG&lt;/OutputFormat&gt;&lt;/DeviceInfo&gt;.
        /// </summary>
        public byte[] Render(string format, string deviceInfo)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(LocalReport));
            }
            string outputFormat = (string)XElement.Parse(deviceInfo).Element("OutputFormat");
            bool pdf = string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase);
            if (!pdf && !string.Equals(format, "Image", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("No rendering extension is named " + format + ".");
            }
            using (ReportContent content = new ReportContent(Title(), parameters, DataSources, EnableExternalImages))
            {
                return pdf ? PdfPainter.Paint(content) : ImagePainter.Paint(content, outputFormat);
            }
        }

        public void Dispose()
        {
            disposed = true;
            DataSources.Clear();
            parameters.Clear();
        }

        private string Title()
        {
            string name = ReportEmbeddedResource ?? "Report";
            if (name.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - 5);
            }
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }

    /// <summary>Rows for one data set of the report, named as the report names the data set.</summary>
    public class ReportDataSource
    {
        public string Name { get; set; }

        /// <summary>A BindingSource, DataTable, list or single object; each public property of a row is a field.</summary>
        public object Value { get; set; }
    }

    /// <summary>A named report parameter with its value.</summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }

        internal string Value { get; }
    }
}
