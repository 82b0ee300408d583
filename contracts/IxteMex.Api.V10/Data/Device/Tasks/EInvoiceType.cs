namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        BothCashAndCashless,
        Cash,
        CashlessOrCredit,
        None,
        UpdateCustomerInfo,
        CreateInvoice,
    }
}
