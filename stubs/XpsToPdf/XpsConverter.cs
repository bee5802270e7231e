// Plain stand-in for the PdfSharp.Xps XPS-to-PDF converter (not served by the package registry;
// PDFsharp itself has no XPS reader). It does not render the XPS drawing: it writes a PDF with
// one blank page per fixed page of the XPS document, each of that page's size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PdfSharp.Xps.XpsModel
{
    public class XpsDocument
    {
        private XpsDocument(List<Tuple<double, double>> pageSizes)
        {
            PageSizes = pageSizes;
        }

        /// <summary>
        /// Width and height of each fixed page, in 1/96 inch, in page number order.
        /// </summary>
        internal List<Tuple<double, double>> PageSizes { get; private set; }

        public static XpsDocument Open(Stream stream)
        {
            stream.Position = 0;
            var sizes = new List<Tuple<double, double>>();
            using (var package = Package.Open(stream, FileMode.Open, FileAccess.Read))
            {
                foreach (var part in package.GetParts()
                    .Where(p => p.Uri.OriginalString.EndsWith(".fpage", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(p => Path.GetDirectoryName(p.Uri.OriginalString), StringComparer.Ordinal)
                    .ThenBy(p => PageNumber(p.Uri.OriginalString)))
                {
                    using (var partStream = part.GetStream(FileMode.Open, FileAccess.Read))
                    {
                        XElement page = XDocument.Load(partStream).Root;
                        sizes.Add(Tuple.Create(ReadSize(page, "Width"), ReadSize(page, "Height")));
                    }
                }
            }
            return new XpsDocument(sizes);
        }

        /// <summary>The number in a page part's name, e.g. 12 for /Documents/1/Pages/12.fpage.</summary>
        private static int PageNumber(string partName)
        {
            int number;
            return int.TryParse(new string(Path.GetFileNameWithoutExtension(partName).Where(char.IsDigit).ToArray()), out number) ? number : 0;
        }

        private static double ReadSize(XElement page, string name)
        {
            var attribute = page.Attribute(name);
            return attribute == null ? 816 : double.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        public static void Convert(XpsModel.XpsDocument document, string pdfPath, int docIndex)
        {
            var objects = new List<string>();
            var pageSizes = document.PageSizes;
            int pageCount = pageSizes.Count;
            // Objects: 1 catalog, 2 page tree, then one page object per page.
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Count {0} /Kids [{1}] >>", pageCount,
                string.Join(" ", Enumerable.Range(0, pageCount).Select(i => (3 + i) + " 0 R"))));
            foreach (var size in pageSizes)
            {
                // XPS measures in 1/96 inch, PDF in points (1/72 inch).
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] >>",
                    size.Item1 * 0.75, size.Item2 * 0.75));
            }

            using (var file = new FileStream(pdfPath, FileMode.Create, FileAccess.Write))
            {
                var offsets = new List<long>();
                Write(file, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(file.Position);
                    Write(file, string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
                }
                long xref = file.Position;
                var sb = new StringBuilder();
                sb.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
                foreach (long offset in offsets)
                    sb.AppendFormat("{0:D10} 00000 n \n", offset);
                sb.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
                Write(file, sb.ToString());
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
