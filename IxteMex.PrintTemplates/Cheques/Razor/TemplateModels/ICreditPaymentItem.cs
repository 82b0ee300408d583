using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>A payment on credit, with the counteragent who owes it.</summary>
    public interface ICreditPaymentItem : IPaymentItem {
        IUser Counteragent { get; }
    }
}
