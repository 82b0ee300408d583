using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Tables reserve as print templates see it.</summary>
    public interface ITablesReserve : IChequeBase {
        IReserve Reserve { get; }
    }
}
