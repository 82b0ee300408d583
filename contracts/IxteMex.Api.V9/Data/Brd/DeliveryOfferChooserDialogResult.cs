using System;

namespace IxteMex.Api.Data.Brd
{
    public class DeliveryOfferChooserDialogResult
    {
        public ChooserDialogResult DialogResult { get; set; }

        public string OfferId { get; set; }
    }
}
