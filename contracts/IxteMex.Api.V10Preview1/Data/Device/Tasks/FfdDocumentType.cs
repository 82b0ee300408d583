namespace IxteMex.Api.Data.Device.Tasks
{
    public enum FfdDocumentType
    {
        BUY,
        BUY_REFUND,
        REFUND,
        SELL,
        SellReceipt,
        RefundSellReceipt,
        BuyReceipt,
        RefundBuyReceipt,
        SellCheque,
        ReturnOfSellCheque,
        BuyCheque,
        ReturnOfBuyCheque,
    }
}
