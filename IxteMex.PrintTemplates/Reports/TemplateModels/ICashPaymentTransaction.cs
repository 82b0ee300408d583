namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Cash payment transaction.</summary>
    public interface ICashPaymentTransaction : IOrderPaymentTransaction
    {
    }
}
