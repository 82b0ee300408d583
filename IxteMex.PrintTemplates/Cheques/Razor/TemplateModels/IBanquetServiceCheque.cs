using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Banquet service cheque as print templates see it.</summary>
    public interface IBanquetServiceCheque : IServiceChequeBase {
        bool IsRepeatPrint { get; }
        IEnumerable<IOrderEntry> Entries { get; }
    }
}
