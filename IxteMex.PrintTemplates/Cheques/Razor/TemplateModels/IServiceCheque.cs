using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Service cheque as print templates see it.</summary>
    public interface IServiceCheque : IServiceChequeBase {
        bool IsRepeatPrint { get; }
        IEnumerable<IOrderEntry> Entries { get; }
    }
}
