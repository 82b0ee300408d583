/*
 * Describes one printer: its name, a single ports string, and the printable width and height given
 * twice, once as plain numbers and once in millimetres. The six-argument constructor stores every
 * value as given. The parameterless one leaves the strings null and the sizes 0. Nothing ties a
 * plain size to its millimetre version, so they can disagree.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrinterInfo")]
    public class PrinterInfo
    {
        private string name;
        /// <summary>
        /// A single string, not a list; this class does not split it.
        /// </summary>
        private string ports;
        private int printableWidth;
        private int printableWidthInMm;
        private int printableHeight;
        private int printableHeightInMm;

        public PrinterInfo()
        {
        }

        /// <summary>
        /// Stores the arguments in order with no checks, so negative or zero sizes are kept.
        /// </summary>
        public PrinterInfo(string name, string ports, int printableWidth, int printableWidthInMm, int printableHeight,
            int printableHeightInMm)
        {
            this.name = name;
            this.ports = ports;
            this.printableWidth = printableWidth;
            this.printableWidthInMm = printableWidthInMm;
            this.printableHeight = printableHeight;
            this.printableHeightInMm = printableHeightInMm;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Ports
        {
            get { return ports; }
            set { ports = value; }
        }

        public int PrintableWidth
        {
            get { return printableWidth; }
            set { printableWidth = value; }
        }

        public int PrintableWidthInMm
        {
            get { return printableWidthInMm; }
            set { printableWidthInMm = value; }
        }

        public int PrintableHeight
        {
            get { return printableHeight; }
            set { printableHeight = value; }
        }

        public int PrintableHeightInMm
        {
            get { return printableHeightInMm; }
            set { printableHeightInMm = value; }
        }
    }
}
