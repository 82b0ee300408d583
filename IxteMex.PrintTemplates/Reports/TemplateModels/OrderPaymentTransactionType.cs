namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Kind of an order payment transaction.</summary>
    public enum OrderPaymentTransactionType
    {
        Cash,
        Card,
        Credit,
        OnTheHouse,
        Prepay,
        PrepayClosed,
        PrepayReturn,
        PrepayClosedReturn,
        RevenueReturn,
        Tips
    }
}
