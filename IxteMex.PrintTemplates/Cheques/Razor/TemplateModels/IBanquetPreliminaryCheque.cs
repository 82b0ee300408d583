using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Banquet preliminary cheque as print templates see it.</summary>
    public interface IBanquetPreliminaryCheque : IChequeBase {
        IReserve Banquet { get; }
    }
}
