namespace IxteMex.Api.Data.Cheques
{
    public enum ReceiptSlip
    {
        Doc,
        PrintSlipType,
    }
}
