using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Payment transaction on credit.</summary>
    public interface ICreditPaymentTransaction : IOrderPaymentTransaction
    {
        IUser Counteragent { get; }
        bool CreditCounteragentCardSlided { get; }
    }
}
