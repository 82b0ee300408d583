/*
 * Placeholder front-type driver that cannot print: every print capability is false, CharCount is
 * 1, and both Name and AgentModel return the fixed string "ChequePrinterNullDriver".
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public partial class ChequePrinterNullDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name
        {
            get { return "ChequePrinterNullDriver"; }
        }

        public override string AgentModel
        {
            get { return "ChequePrinterNullDriver"; }
        }

        public override string Description
        {
            get { return Properties.Resources.NullDriverDescription; }
        }

        public override AgentDriverType DriverType => AgentDriverType.Front;

        public int CharCount
        {
            // Reports one character per line, the smallest non-zero width.
            get { return 1; }
        }

        public override bool CanPrint
        {
            get { return false; }
        }

        public override bool CanPrintBarcode
        {
            get { return false; }
        }

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => false;
    }
}
