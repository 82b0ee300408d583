using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>A write-off payment, with the employee it is written off to.</summary>
    public interface IWriteoffPaymentItem : IPaymentItem {
        IUser Employee { get; }
    }
}
