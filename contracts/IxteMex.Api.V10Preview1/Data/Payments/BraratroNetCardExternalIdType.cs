namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// What a loyalty card's external id is: the card id, a phone number, a magnetic card track or
    /// a barcode.
    /// </summary>
    public enum BraratroNetCardExternalIdType
    {
        ID,
        PHONE,
        MAGNET_CARD,
        BARCODE
    }
}
