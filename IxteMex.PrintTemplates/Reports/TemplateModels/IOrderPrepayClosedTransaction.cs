namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Transaction that closes a prepayment of an order.</summary>
    public interface IOrderPrepayClosedTransaction : IOrderPaymentTransaction
    {
    }
}
