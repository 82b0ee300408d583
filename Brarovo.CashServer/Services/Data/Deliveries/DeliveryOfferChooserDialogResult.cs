namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// How the user left a courier service's offer dialog, and the offer chosen (null when none was).
    /// </summary>
    public sealed class DeliveryOfferChooserDialogResult
    {
        public DeliveryOfferChooserDialogResult(ChooserDialogResult dialogResult, string offerId)
        {
            DialogResult = dialogResult;
            OfferId = offerId;
        }

        public ChooserDialogResult DialogResult { get; }

        public string OfferId { get; }
    }
}
