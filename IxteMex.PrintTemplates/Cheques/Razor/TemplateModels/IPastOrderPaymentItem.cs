using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Past order payment item as print templates see it.</summary>
    public interface IPastOrderPaymentItem {
        IPaymentType Type { get; }
        decimal Sum { get; }
        bool IsPrepay { get; }
        bool IsDonation { get; }
    }
}
