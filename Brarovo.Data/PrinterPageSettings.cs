/*
 * Page geometry for a printer behind IPrinterPageSettings: printable size as plain numbers and in
 * millimetres, auto-size flags, line-based layout, dpi, four margins and orientation. Each
 * constructor picks one layout. The nine- and seven-argument overloads set a size with margins and
 * clear the line fields. The three-int overload sets a width with line counts, zero margins and
 * null dpi. The nullable three-argument one sets only line fields and orientation. The derived
 * getters turn nullable sizes into plain ints, and CashServerPrintOrientation maps orientation to
 * the framework enum. Default holds one instance built by CreateDefault.
 */
using System;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Guid = System.Guid;

namespace Brarovo.Data
{
    [DataClass("PrinterPageSettings")]
    public class PrinterPageSettings : IPrinterPageSettings
    {
        private int? printableWidth;
        private int? printableHeight;
        private int? printableWidthInMm;
        private int? printableHeightInMm;

        #region Auto width/height

        [HasDefaultValue]
        private bool autoWidth;

        [HasDefaultValue]
        private bool autoHeight;
        private int? linesOnPage;
        private int? marginTopInLines;

        /// <summary>
        /// The initializer runs before every constructor, so dpi stays 203 only in the
        /// parameterless and nullable three-argument constructors; the others overwrite it, with an
        /// argument or with null.
        /// </summary>
        [HasDefaultValue]
        private int? dpi = 203;

        [HasDefaultValue]
        private int marginLeft;

        [HasDefaultValue]
        private int marginRight;

        [HasDefaultValue]
        private int marginTop;

        [HasDefaultValue]
        private int marginBottom;

        private PrintOrientation printOrientation;

        public PrinterPageSettings()
        {
        }

        /// <summary>
        /// Width, height and both millimetre sizes stay null, the auto flags false, dpi 203 and
        /// every margin 0.
        /// </summary>
        public PrinterPageSettings(int? linesOnPage, int? marginTopInLines, PrintOrientation printOrientation)
        {
            this.linesOnPage = linesOnPage;
            this.marginTopInLines = marginTopInLines;
            this.printOrientation = printOrientation;
        }

        #endregion

        #region IPrintPageSettings implementation

        public int? PrintableWidth
        {
            get { return printableWidth; }
            set { printableWidth = value; }
        }

        public int? PrintableHeight
        {
            get { return printableHeight; }
            set { printableHeight = value; }
        }

        public int? PrintableWidthInMm
        {
            get { return printableWidthInMm; }
            set { printableWidthInMm = value; }
        }

        public int? PrintableHeightInMm
        {
            get { return printableHeightInMm; }
            set { printableHeightInMm = value; }
        }

        public bool AutoWidth
        {
            get { return autoWidth; }
            set { autoWidth = value; }
        }

        public bool AutoHeight
        {
            get { return autoHeight; }
            set { autoHeight = value; }
        }

        public int? LinesOnPage
        {
            get { return linesOnPage; }
            set { linesOnPage = value; }
        }

        public int? MarginTopInLines
        {
            get { return marginTopInLines; }
            set { marginTopInLines = value; }
        }

        public int? Dpi
        {
            get { return dpi; }
            set { dpi = value; }
        }

        public int MarginLeft
        {
            get { return marginLeft; }
            set { marginLeft = value; }
        }

        public int MarginRight
        {
            get { return marginRight; }
            set { marginRight = value; }
        }

        public int MarginTop
        {
            get { return marginTop; }
            set { marginTop = value; }
        }

        public int MarginBottom
        {
            get { return marginBottom; }
            set { marginBottom = value; }
        }

        public PrintOrientation PrintOrientation
        {
            get { return printOrientation; }
            set { printOrientation = value; }
        }

        /// <summary>
        /// A missing width counts as 0.
        /// </summary>
        public int PrintableWidthOrDefault
        {
            get { return PrintableWidth.GetValueOrDefault(); }
        }

        /// <summary>
        /// Subtracts both side margins and clamps at 0. For example, width 576 with margins 10 and
        /// 20 gives 546, and a null width with left margin 5 gives max(0, -5) = 0.
        /// </summary>
        public int ContentWidth
        {
            get { return Math.Max(0, PrintableWidthOrDefault - marginLeft - marginRight); }
        }

        public int PrintableHeightOrDefault
        {
            get { return PrintableHeight.GetValueOrDefault(); }
        }

        /// <summary>
        /// Maps by value name: TOP_TO_BOTTOM and BOTTOM_TO_TOP keep their names, and any other
        /// value, including DEFAULT, becomes the framework's DEFAULT.
        /// </summary>
        public Framework.Common.Print.VirtualTape.PrintOrientation CashServerPrintOrientation
        {
            get
            {
                if (PrintOrientation == PrintOrientation.TOP_TO_BOTTOM)
                    return Framework.Common.Print.VirtualTape.PrintOrientation.TOP_TO_BOTTOM;
                if (PrintOrientation == PrintOrientation.BOTTOM_TO_TOP)
                    return Framework.Common.Print.VirtualTape.PrintOrientation.BOTTOM_TO_TOP;
                return Framework.Common.Print.VirtualTape.PrintOrientation.DEFAULT;
            }
        }

        #endregion

        /// <summary>
        /// Resolves to the seven-argument overload, giving null width, height and dpi (the null
        /// replaces the 203 initializer), zero margins, null millimetre sizes and DEFAULT
        /// orientation.
        /// </summary>
        public static PrinterPageSettings CreateDefault()
        {
            return new PrinterPageSettings(null, null, null, 0, 0, 0, 0);
        }

        /// <summary>
        /// The millimetre arguments are plain ints but are stored in nullable properties, so this
        /// overload never leaves them null.
        /// </summary>
        public PrinterPageSettings(int? printableWidth, int? printableHeight, int printableWidthInMm, int printableHeightInMm, int? dpi, int marginLeft, int marginRight, int marginTop, int marginBottom)
        {
            PrintableWidth = printableWidth;
            PrintableHeight = printableHeight;
            PrintableWidthInMm = printableWidthInMm;
            PrintableHeightInMm = printableHeightInMm;
            AutoWidth = false;
            AutoHeight = false;
            Dpi = dpi;
            LinesOnPage = null;
            MarginTopInLines = null;

            MarginLeft = marginLeft;
            MarginRight = marginRight;
            MarginTop = marginTop;
            MarginBottom = marginBottom;
            PrintOrientation = PrintOrientation.DEFAULT;
        }

        /// <summary>
        /// Same as the nine-argument overload, except both millimetre sizes are set to null.
        /// </summary>
        public PrinterPageSettings(int? printableWidth, int? printableHeight, int? dpi, int marginLeft, int marginRight, int marginTop, int marginBottom)
        {
            PrintableWidth = printableWidth;
            PrintableHeight = printableHeight;
            PrintableWidthInMm = null;
            PrintableHeightInMm = null;
            AutoWidth = false;
            AutoHeight = false;
            Dpi = dpi;
            LinesOnPage = null;
            MarginTopInLines = null;

            MarginLeft = marginLeft;
            MarginRight = marginRight;
            MarginTop = marginTop;
            MarginBottom = marginBottom;
            PrintOrientation = PrintOrientation.DEFAULT;
        }

        /// <summary>
        /// Height is set to 0 rather than null, dpi is set to null in place of 203, and every
        /// margin is zeroed, so ContentWidth equals the given width.
        /// </summary>
        public PrinterPageSettings(int printableWidth, int linesOnPage, int marginTopInLines)
        {
            PrintableWidth = printableWidth;
            PrintableHeight = 0;
            PrintableWidthInMm = null;
            PrintableHeightInMm = null;
            AutoWidth = false;
            AutoHeight = false;
            LinesOnPage = linesOnPage;
            MarginTopInLines = marginTopInLines;
            Dpi = null;

            MarginLeft = 0;
            MarginRight = 0;
            MarginTop = 0;
            MarginBottom = 0;
            PrintOrientation = PrintOrientation.DEFAULT;
        }

        /// <summary>
        /// A single instance built once when the class is initialized; every reader of Default gets
        /// the same object.
        /// </summary>
        public static IPrinterPageSettings Default = CreateDefault();
    }
}
