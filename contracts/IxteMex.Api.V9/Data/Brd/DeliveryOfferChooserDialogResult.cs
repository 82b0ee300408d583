using System;

namespace IxteMex.Api.Data.Brd
{
    public class DeliveryOfferChooserDialogResult
    {
        public object DialogResult { get; set; }

        public Guid OfferId { get; set; }
    }
}
