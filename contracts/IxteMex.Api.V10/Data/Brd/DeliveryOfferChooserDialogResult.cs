using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class DeliveryOfferChooserDialogResult
    {
        public Guid OfferId { get; set; }
    }
}
