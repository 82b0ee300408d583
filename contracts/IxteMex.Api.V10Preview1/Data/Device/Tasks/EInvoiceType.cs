namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        CashlessOrCredit,
        BothCashAndCashless,
        Cash,
    }
}
