/*
 * Popup controller that waits for a tobacco mark barcode scan raised through Events, then closes
 * and hands the scanned text back as its result.
 */
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    public sealed class TobaccoMarkEditController : PopupController
    {
        public TobaccoMarkEditController(IPopup control) : base(control)
        {
            Events.TobaccoMarkBarcodeScanned += Events_TobaccoMarkBarcodeScanned;
        }

        private void Events_TobaccoMarkBarcodeScanned(object sender, EventArgsWithResult<Brarovo.Framework.Common.Barcodes.IBarcode, bool> e)
        {
            var barcodeString = e.Value.BarcodeString;

            // The pair's first element is always true here, and the second holds the raw scanned
            // barcode string.
            ClosePopup(new Pair<bool, string>(true, barcodeString));
        }
    }
}
