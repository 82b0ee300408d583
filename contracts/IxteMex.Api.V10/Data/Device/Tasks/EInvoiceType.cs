namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        BothCashAndCashless,
        Cash,
        CashlessOrCredit,
    }
}
