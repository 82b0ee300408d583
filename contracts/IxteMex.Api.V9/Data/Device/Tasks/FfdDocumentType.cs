namespace IxteMex.Api.Data.Device.Tasks
{
    public enum FfdDocumentType
    {
        Cheque,
        ReturnCheque,
        BuyCheque,
        ReturnBuyCheque
    }
}
