namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Prepayment transaction of an order.</summary>
    public interface IOrderPrepayTransaction : IOrderPaymentTransaction
    {
    }
}
