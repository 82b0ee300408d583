using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order payment transaction as print templates see it.</summary>
    public interface IOrderPaymentTransaction {
        decimal Sum { get; }
        IPaymentType PaymentType { get; }
        bool IsPrepayClosedTransaction { get; }
        IUser CreditCounteragent { get; }
    }
}
