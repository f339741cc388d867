// Stand-in for Microsoft's ReportViewer for Windows Forms (Microsoft.Reporting.WinForms): its PDF
// and image rendering extensions. PDF pages are drawn with PDFsharp; images are one tall page
// drawn with System.Drawing and encoded in the format asked for.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WinForms
{
    internal static class PdfPainter
    {
        internal static byte[] Paint(ReportContent content)
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new SystemFontResolver();
            }
            ReportLayout layout;
            using (XGraphics measuring = XGraphics.CreateMeasureContext(new XSize(ReportLayout.PageWidth, ReportLayout.PageHeight), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                layout = new ReportLayout(content, (text, bold, size) => measuring.MeasureString(text, Font(bold, size)).Width, ReportLayout.PageHeight);
            }
            PdfDocument document = new PdfDocument();
            document.Info.Title = content.Title;
            Dictionary<Image, XImage> pictures = new Dictionary<Image, XImage>();
            for (int p = 0; p < layout.Pages; p++)
            {
                PdfPage page = document.AddPage();
                page.Width = XUnit.FromPoint(ReportLayout.PageWidth);
                page.Height = XUnit.FromPoint(ReportLayout.PageHeight);
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    foreach (DrawOp op in layout.Ops)
                    {
                        if (op.Page != p) continue;
                        XRect box = new XRect(op.X, op.Y, op.W, op.H);
                        if (op.Picture != null)
                        {
                            if (!pictures.ContainsKey(op.Picture)) pictures[op.Picture] = PdfImage(op.Picture);
                            gfx.DrawImage(pictures[op.Picture], box);
                            continue;
                        }
                        gfx.Save();
                        gfx.IntersectClip(box);
                        gfx.DrawString(op.Text, Font(op.Bold, op.Size), XBrushes.Black, box, XStringFormats.TopLeft);
                        gfx.Restore();
                    }
                }
            }
            using (MemoryStream output = new MemoryStream())
            {
                document.Save(output, false);
                return output.ToArray();
            }
        }

        private static XFont Font(bool bold, double size)
        {
            return new XFont(SystemFontResolver.Family, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
        }

        /// <summary>A picture for the PDF, passed on as PNG, which PDFsharp reads whatever the source format.</summary>
        private static XImage PdfImage(Image picture)
        {
            MemoryStream png = new MemoryStream();
            picture.Save(png, ImageFormat.Png);
            png.Position = 0;
            return XImage.FromStream(png);
        }
    }

    internal static class ImagePainter
    {
        /// <summary>Pixels per point at the image's 96 dpi. Drawing is in pixels: libgdiplus drops
        /// text laid out in a rectangle under other page units or transforms.</summary>
        private const double PixelsPerPoint = 96.0 / 72.0;

        internal static byte[] Paint(ReportContent content, string outputFormat)
        {
            ImageFormat format = FormatOf(outputFormat);
            ReportLayout layout;
            using (Bitmap probe = new Bitmap(1, 1))
            using (Graphics measuring = Graphics.FromImage(probe))
            {
                layout = new ReportLayout(content, (text, bold, size) =>
                {
                    using (Font font = Font(bold, size))
                    {
                        return measuring.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic).Width / PixelsPerPoint;
                    }
                }, double.PositiveInfinity);
            }
            int width = (int)Math.Ceiling(ReportLayout.PageWidth * PixelsPerPoint), height = (int)Math.Ceiling(layout.Height * PixelsPerPoint);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                bitmap.SetResolution(96, 96);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    foreach (DrawOp op in layout.Ops)
                    {
                        RectangleF box = new RectangleF((float)(op.X * PixelsPerPoint), (float)(op.Y * PixelsPerPoint), (float)(op.W * PixelsPerPoint), (float)(op.H * PixelsPerPoint));
                        if (op.Picture != null)
                        {
                            g.DrawImage(op.Picture, box);
                            continue;
                        }
                        using (Font font = Font(op.Bold, op.Size))
                        {
                            g.DrawString(op.Text, font, Brushes.Black, box, StringFormat.GenericTypographic);
                        }
                    }
                }
                using (MemoryStream output = new MemoryStream())
                {
                    bitmap.Save(output, format);
                    return output.ToArray();
                }
            }
        }

        private static Font Font(bool bold, double size)
        {
            return new Font(FontFamily.GenericSansSerif, (float)size, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
        }

        private static ImageFormat FormatOf(string outputFormat)
        {
            // Only JPEG and GIF are accepted here, and any other name throws
            // NotSupportedException, unlike ReportViewer's image renderer, which also writes BMP,
            // EMF, PNG and TIFF.
            switch (outputFormat.ToUpperInvariant())
            {
                case "JPEG": return ImageFormat.Jpeg;
                case "GIF": return ImageFormat.Gif;
                default: throw new NotSupportedException("No image output format is named " + outputFormat + ".");
            }
        }
    }

    /// <summary>
    /// Gives PDFsharp a TrueType sans-serif face from the machine's fonts (DejaVu Sans on Linux,
    /// Liberation Sans, or Arial on Windows), since PDFsharp finds none by itself outside Windows.
    /// </summary>
    internal sealed class SystemFontResolver : IFontResolver
    {
        internal const string Family = "Report Sans";
        private static readonly string[][] Faces =
        {
            new[] { "DejaVuSans.ttf", "DejaVuSans-Bold.ttf" },
            new[] { "LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf" },
            new[] { "arial.ttf", "arialbd.ttf" },
        };
        private readonly string regular, bold;

        internal SystemFontResolver()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string[] folders = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts") };
            foreach (string[] face in Faces)
            {
                regular = Find(folders, face[0]);
                if (regular == null) continue;
                bold = Find(folders, face[1]);
                return;
            }
            throw new FileNotFoundException("No TrueType font for PDF reports was found (DejaVu Sans, Liberation Sans or Arial).");
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold && bold != null ? bold : regular, isBold && bold == null, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        private static string Find(string[] folders, string file)
        {
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) continue;
                foreach (string path in Directory.EnumerateFiles(folder, file, SearchOption.AllDirectories))
                {
                    return path;
                }
            }
            return null;
        }
    }
}
