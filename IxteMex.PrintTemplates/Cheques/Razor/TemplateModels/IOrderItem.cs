using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order item as print templates see it.</summary>
    public interface IOrderItem : IOrderEntry {
        IOrderCombo Combo { get; }
        int OrderRank { get; }
        IUser Waiter { get; }
    }
}
