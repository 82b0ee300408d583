namespace IxteMex.Api.Data.Brd
{
    public class DeliveryOfferChooserDialogResult
    {
    }
}
