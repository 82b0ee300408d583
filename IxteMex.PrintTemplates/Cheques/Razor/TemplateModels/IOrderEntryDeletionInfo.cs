using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order entry deletion info as print templates see it.</summary>
    public interface IOrderEntryDeletionInfo {
        IAuthData AuthData { get; }
        OrderEntryDeletionType DeletionType { get; }
        string Comment { get; }
    }
}
