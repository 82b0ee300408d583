// Stand-in for Stimulsoft.Report.StiReport: a report template (.mrt XML, plain or packed) filled
// with registered data. Rendering makes a plain XML document of the template's name and every data
// source's rows; printing sends that document's text to a printer, showing opens it in a window.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Stimulsoft.Report
{
    public class StiReport : IDisposable
    {
        private XDocument template;
        private XDocument renderedDocument;

        public StiDictionary Dictionary { get; } = new StiDictionary();

        public StiPrinterSettings PrinterSettings { get; } = new StiPrinterSettings();

        public IStiGlobalizationManager GlobalizationManager { get; set; }

        /// <summary>The template's report name.</summary>
        public string ReportName { get; set; } = "Report";

        /// <summary>The compiled report; null until <see cref="Compile"/> or <see cref="Render"/> runs.</summary>
        public StiReport CompiledReport { get; private set; }

        public bool IsRendered => renderedDocument != null;

        /// <summary>Loads a template saved as .mrt XML.</summary>
        public void LoadFromString(string reportTemplate)
        {
            template = XDocument.Parse(reportTemplate);
            ReportName = template.Descendants("ReportName").Select(e => e.Value).FirstOrDefault() ?? ReportName;
            CompiledReport = null;
            renderedDocument = null;
        }

        /// <summary>Loads a packed template: its .mrt XML gzipped, in base64.</summary>
        public void LoadPackedReportFromString(string packedReport)
        {
            using (var packed = new MemoryStream(Convert.FromBase64String(packedReport)))
            using (var unpacked = new GZipStream(packed, CompressionMode.Decompress))
            using (var reader = new StreamReader(unpacked, Encoding.UTF8))
            {
                LoadFromString(reader.ReadToEnd());
            }
        }

        /// <summary>Registers data (one object or a collection of rows) under a data source name.</summary>
        public void RegData(string name, object value)
        {
            Dictionary.DataStore[name] = value;
        }

        public void Compile()
        {
            if (template == null)
                throw new InvalidOperationException("No report template is loaded.");
            CompiledReport = this;
        }

        /// <summary>Renders the document from the synchronized data sources, compiling first when needed.</summary>
        public void Render(bool showProgress)
        {
            if (CompiledReport == null)
                Compile();

            var document = new XElement("StiDocument", new XAttribute("ReportName", ReportName));
            foreach (var name in Dictionary.DataSources)
            {
                Dictionary.DataStore.TryGetValue(name, out var data);
                var rows = data is IEnumerable enumerable && !(data is string) ? enumerable.Cast<object>() : new[] { data };
                document.Add(new XElement("DataSource", new XAttribute("Name", name),
                    rows.Where(row => row != null).Select(RowOf)));
            }

            renderedDocument = new XDocument(document);
        }

        /// <summary>The rendered document as XML.</summary>
        public string SaveDocumentToString()
        {
            if (renderedDocument == null)
                throw new InvalidOperationException("The report is not rendered.");
            return renderedDocument.ToString();
        }

        /// <summary>Prints the rendered document to the settings' printer, as many copies as set.</summary>
        public void Print(bool showPrintDialog)
        {
            if (renderedDocument == null)
                Render(false);

            var lines = TextLines();
            var next = 0;
            using (var font = new Font(FontFamily.GenericMonospace, 9))
            using (var printDocument = new PrintDocument { DocumentName = ReportName })
            {
                if (!string.IsNullOrEmpty(PrinterSettings.PrinterName))
                    printDocument.PrinterSettings.PrinterName = PrinterSettings.PrinterName;
                printDocument.PrinterSettings.Copies = (short)Math.Max(1, PrinterSettings.Copies);
                printDocument.PrintPage += (sender, e) =>
                {
                    var y = (float)e.MarginBounds.Top;
                    while (next < lines.Length && y + font.Height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.Height;
                    }

                    e.HasMorePages = next < lines.Length;
                };

                if (showPrintDialog)
                {
                    using (var dialog = new PrintDialog { Document = printDocument })
                    {
                        if (dialog.ShowDialog() != DialogResult.OK)
                            return;
                    }
                }

                printDocument.Print();
            }
        }

        /// <summary>Shows the rendered document in a window owned by <paramref name="owner"/>.</summary>
        public void Show(IWin32Window owner, bool dialogWindow)
        {
            if (renderedDocument == null)
                Render(false);

            var form = new Form { Text = ReportName, Width = 800, Height = 600 };
            form.Controls.Add(new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9),
                Text = string.Join(Environment.NewLine, TextLines())
            });

            if (dialogWindow)
            {
                using (form)
                    form.ShowDialog(owner);
            }
            else
            {
                form.Show(owner);
            }
        }

        public void Dispose()
        {
            template = null;
            renderedDocument = null;
            CompiledReport = null;
        }

        private static XElement RowOf(object row)
        {
            var type = row.GetType();
            if (type.IsPrimitive || row is string || row is decimal || row is DateTime)
                return new XElement("Row", row);

            return new XElement("Row", type.GetProperties()
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0)
                .Select(property => new XElement("Field", new XAttribute("Name", property.Name), property.GetValue(row))));
        }

        private string[] TextLines() =>
            new[] { ReportName }
                .Concat(renderedDocument.Root.Elements("DataSource").SelectMany(source =>
                    source.Elements("Row").Select(row => row.HasElements
                        ? string.Join("  ", row.Elements("Field").Select(field => (string)field.Attribute("Name") + ": " + field.Value))
                        : row.Value)))
                .ToArray();
    }
}
