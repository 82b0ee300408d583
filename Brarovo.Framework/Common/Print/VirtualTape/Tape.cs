using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;

namespace Brarovo.Framework.Common.Print.VirtualTape
{
    /// <summary>
    /// Lays tape markup out into lines of the fonts' widths. Text gathers into a paragraph that
    /// np, br and every block tag end. Blocks: f0/f1/f2 (font), left/center/right/justify
    /// (alignment), split (word wrap), line/hr (a rule of the "symbols"), fill (alignment padding
    /// with the "symbols"), pair (text at both edges), table. A "formatter" attribute (split or
    /// cut) sets how too long text is treated below it; cut is the default. Barcodes, QR codes and
    /// logos (where the font pack prints them), images, cuts and pulses end the paragraph and are
    /// laid out as they are, in their place, for the device.
    /// </summary>
    public sealed class Tape : ITape
    {
        private const string DefaultRuleSymbols = "-";

        private readonly ICharWidthProvider charWidths;
        private readonly bool tapeHasDoubleHeightRows;
        private readonly List<XElement> lines = new List<XElement>();

        /// <param name="tapeHasDoubleHeightRows">
        /// False when the output cannot show taller rows (plain text): every line is then marked
        /// with the normal font.
        /// </param>
        public Tape(FontPack fonts, ICharWidthProvider charWidthProvider, bool tapeHasDoubleHeightRows = true)
        {
            Fonts = fonts ?? throw new ArgumentNullException(nameof(fonts));
            charWidths = charWidthProvider ?? throw new ArgumentNullException(nameof(charWidthProvider));
            this.tapeHasDoubleHeightRows = tapeHasDoubleHeightRows;
        }

        public FontPack Fonts { get; }

        public void Print(XNode markup, IReadOnlyDictionary<string, ITag> tags)
        {
            if (markup == null)
                throw new ArgumentNullException(nameof(markup));
            if (tags == null)
                throw new ArgumentNullException(nameof(tags));

            var writer = new Writer(this, tags);
            writer.Node(markup, new Style(Fonts.Font0, Align.Left, false, ' '));
            writer.EndParagraph();
        }

        public XElement Format()
        {
            var result = new XElement(TagDoc.Instance.Name, lines);
            lines.Clear();
            return result;
        }

        private enum Align
        {
            Left,
            Center,
            Right
        }

        private struct Style
        {
            public Style(Font font, Align align, bool wrap, char fill)
            {
                Font = font;
                Align = align;
                Wrap = wrap;
                Fill = fill;
            }

            public readonly Font Font;
            public readonly Align Align;
            public readonly bool Wrap;
            public readonly char Fill;

            public Style With(Font font = null, Align? align = null, bool? wrap = null, char? fill = null) =>
                new Style(font ?? Font, align ?? Align, wrap ?? Wrap, fill ?? Fill);
        }

        private sealed class Writer
        {
            private readonly Tape tape;
            private readonly IReadOnlyDictionary<string, ITag> tags;
            private readonly StringBuilder paragraph = new StringBuilder();
            private Style paragraphStyle;

            public Writer(Tape tape, IReadOnlyDictionary<string, ITag> tags)
            {
                this.tape = tape;
                this.tags = tags;
            }

            public void Node(XNode node, Style style)
            {
                if (node is XText text)
                {
                    if (paragraph.Length == 0)
                        paragraphStyle = style;
                    paragraph.Append(text.Value);
                    return;
                }
                if (node is XDocument document)
                {
                    Children(document.Nodes(), style);
                    return;
                }
                if (!(node is XElement element))
                    return;

                style = WithFormatter(element, style);
                var name = element.Name.LocalName;
                if (!tags.ContainsKey(name))
                {
                    Children(element.Nodes(), style);
                    return;
                }

                var font = tape.Fonts.GetFont(name);
                if (font != null)
                {
                    Block(element, style.With(font: font));
                    return;
                }

                switch (name)
                {
                    case "np":
                    case "br":
                        if (paragraph.Length > 0)
                            EndParagraph();
                        else
                            Add(style.Font, string.Empty);
                        break;
                    case "left":
                        Block(element, style.With(align: Align.Left));
                        break;
                    case "center":
                        Block(element, style.With(align: Align.Center));
                        break;
                    case "right":
                        Block(element, style.With(align: Align.Right));
                        break;
                    case "justify":
                    case "split":
                        Block(element, style.With(wrap: true));
                        break;
                    case "fill":
                        Block(element, style.With(fill: Symbols(element)[0]));
                        break;
                    case "line":
                    case "hr":
                        EndParagraph();
                        Add(style.Font, Repeat(Symbols(element), style.Font.Width));
                        break;
                    case "pair":
                        EndParagraph();
                        Pair(element, style);
                        break;
                    case "table":
                        EndParagraph();
                        Table(element, style);
                        break;
                    case "doc":
                    case "columns":
                    case "column":
                    case "cells":
                    case "cell":
                    case "tr":
                        Children(element.Nodes(), style);
                        break;
                    case "barcode":
                    case "qrcode":
                    case "logo":
                    case "image":
                    case "pagecut":
                    case "pulse":
                        EndParagraph();
                        if ((name != "barcode" || tape.Fonts.BarCode != null) && (name != "qrcode" || tape.Fonts.QRCode != null)
                            && (name != "logo" || tape.Fonts.Logo != null))
                            tape.lines.Add(new XElement(element));
                        break;
                    default:
                        EndParagraph();
                        break;
                }
            }

            public void EndParagraph()
            {
                if (paragraph.Length == 0)
                    return;
                var text = paragraph.ToString();
                paragraph.Clear();
                foreach (var line in tape.Layout(text, paragraphStyle.Font.Width, paragraphStyle.Wrap))
                    Add(paragraphStyle.Font, tape.Pad(line, paragraphStyle.Font.Width, paragraphStyle.Align, paragraphStyle.Fill));
            }

            private void Block(XElement element, Style style)
            {
                EndParagraph();
                Children(element.Nodes(), style);
                EndParagraph();
            }

            private void Children(IEnumerable<XNode> nodes, Style style)
            {
                foreach (var child in nodes)
                    Node(child, style);
            }

            /// <summary>Records a line, without its trailing spaces.</summary>
            private void Add(Font font, string text) => tape.lines.Add(new XElement(tape.tapeHasDoubleHeightRows ? font.Id : tape.Fonts.Font0.Id, text.TrimEnd(' ')));

            /// <summary>The left text and the right one on one line; when both do not fit, the right one on a line of its own.</summary>
            private void Pair(XElement element, Style style)
            {
                var width = style.Font.Width;
                var left = (string)element.Attribute("left") ?? string.Empty;
                var right = (string)element.Attribute("right") ?? string.Empty;
                if (tape.Width(left) + 1 + tape.Width(right) <= width)
                {
                    Add(style.Font, left + new string(' ', width - tape.Width(left) - tape.Width(right)) + right);
                    return;
                }
                foreach (var line in tape.Layout(left, width, true))
                    Add(style.Font, line);
                foreach (var line in tape.Layout(right, width, true))
                    Add(style.Font, tape.Pad(line, width, Align.Right, ' '));
            }

            /// <summary>
            /// Cells fill the columns row by row; a cell spans its "colspan" columns (the rest of the
            /// row when 0 or too many). Fixed columns take their "width", autowidth columns their
            /// widest one-column cell, the others share what is left. A cell takes the alignment and
            /// formatter of its first column; the cells of a row are aligned at the bottom when that
            /// column says valign="bottom", else at the top.
            /// </summary>
            private void Table(XElement table, Style style)
            {
                var columns = table.Elements("columns").Elements().ToList();
                if (columns.Count == 0)
                    columns.Add(new XElement("column"));
                var cells = table.Elements("cells").Elements().ToList();

                var rows = new List<List<Tuple<XElement, int, int>>>();
                var column = columns.Count;
                foreach (var cell in cells)
                {
                    if (column == columns.Count)
                    {
                        rows.Add(new List<Tuple<XElement, int, int>>());
                        column = 0;
                    }
                    var span = (int?)cell.Attribute("colspan") ?? 1;
                    if (span <= 0 || span > columns.Count - column)
                        span = columns.Count - column;
                    rows[rows.Count - 1].Add(Tuple.Create(cell, column, span));
                    column += span;
                }

                var widths = ColumnWidths(columns, rows, style.Font.Width);
                foreach (var row in rows)
                {
                    var laidOut = row.Select(c => CellLines(c.Item1, columns[c.Item2], widths.Skip(c.Item2).Take(c.Item3).Sum(), style)).ToList();
                    var height = laidOut.Max(l => l.Count);
                    for (var i = 0; i < row.Count; i++)
                    {
                        var width = widths.Skip(row[i].Item2).Take(row[i].Item3).Sum();
                        var blank = new string(' ', width);
                        var padding = Enumerable.Repeat(blank, height - laidOut[i].Count);
                        laidOut[i] = (string)columns[row[i].Item2].Attribute("valign") == "bottom"
                            ? padding.Concat(laidOut[i]).ToList()
                            : laidOut[i].Concat(padding).ToList();
                    }
                    for (var line = 0; line < height; line++)
                        Add(style.Font, string.Concat(laidOut.Select(cellLines => cellLines[line])));
                }
            }

            private int[] ColumnWidths(List<XElement> columns, List<List<Tuple<XElement, int, int>>> rows, int total)
            {
                var widths = new int[columns.Count];
                var flexible = new List<int>();
                for (var i = 0; i < columns.Count; i++)
                {
                    var fixedWidth = (int?)columns[i].Attribute("width");
                    if (fixedWidth.HasValue)
                        widths[i] = fixedWidth.Value;
                    else if ((bool?)columns[i].Attribute("autowidth") == true)
                        widths[i] = rows.SelectMany(r => r).Where(c => c.Item2 == i && c.Item3 == 1)
                            .Select(c => c.Item1.Value.Split('\n').Max(tape.Width)).DefaultIfEmpty(0).Max();
                    else
                        flexible.Add(i);
                }
                var rest = Math.Max(0, total - widths.Sum());
                for (var k = 0; k < flexible.Count; k++)
                    widths[flexible[k]] = rest / flexible.Count + (k == flexible.Count - 1 ? rest % flexible.Count : 0);
                return widths;
            }

            private List<string> CellLines(XElement cell, XElement column, int width, Style style)
            {
                var rule = cell.Element("line");
                if (rule != null)
                    return new List<string> { Repeat(Symbols(rule), width) };

                var align = (string)column.Attribute("align") == TagAttributes.RIGHT ? Align.Right
                    : (string)column.Attribute("align") == TagAttributes.CENTER ? Align.Center
                    : Align.Left;
                var wrap = WithFormatter(column, style).Wrap;
                var text = cell.Value;
                if (text.Length == 0)
                    return new List<string> { new string(' ', width) };
                return tape.Layout(text, width, wrap).Select(line => tape.Pad(line, width, align, ' ')).ToList();
            }

            private static Style WithFormatter(XElement element, Style style)
            {
                switch ((string)element.Attribute("formatter"))
                {
                    case "split":
                        return style.With(wrap: true);
                    case "cut":
                        return style.With(wrap: false);
                    default:
                        return style;
                }
            }

            private static string Symbols(XElement element)
            {
                var symbols = (string)element.Attribute("symbols");
                return string.IsNullOrEmpty(symbols) ? DefaultRuleSymbols : symbols;
            }

            private string Repeat(string symbols, int width)
            {
                var result = new StringBuilder();
                while (tape.Width(result.ToString()) < width)
                    result.Append(symbols);
                return tape.Cut(result.ToString(), width);
            }
        }

        private int Width(string text) => text.Sum(c => charWidths.GetWidth(c));

        private string Cut(string text, int width)
        {
            var taken = 0;
            var length = 0;
            while (length < text.Length && taken + charWidths.GetWidth(text[length]) <= width)
                taken += charWidths.GetWidth(text[length++]);
            return text.Substring(0, length);
        }

        /// <summary>The text's lines (at its line breaks), each cut to the width or, with wrap, broken at spaces (inside a word too long for a line).</summary>
        private IEnumerable<string> Layout(string text, int width, bool wrap)
        {
            foreach (var line in text.Replace("\r\n", "\n").Split('\n', '\r'))
            {
                if (!wrap || Width(line) <= width)
                {
                    yield return Cut(line, width);
                    continue;
                }
                var rest = line;
                while (rest.Length > 0 && width > 0)
                {
                    var piece = Cut(rest, width);
                    if (piece.Length < rest.Length)
                    {
                        var space = piece.LastIndexOf(' ');
                        if (space > 0)
                            piece = piece.Substring(0, space);
                    }
                    yield return piece.TrimEnd();
                    rest = rest.Substring(piece.Length).TrimStart();
                }
            }
        }

        private string Pad(string text, int width, Align align, char fill)
        {
            var room = Math.Max(0, width - Width(text));
            switch (align)
            {
                case Align.Right:
                    return new string(fill, room) + text;
                case Align.Center:
                    return new string(fill, room / 2) + text + new string(fill, room - room / 2);
                default:
                    return text + new string(fill, room);
            }
        }
    }
}
