using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Table change service cheque as print templates see it.</summary>
    public interface ITableChangeServiceCheque : IServiceChequeBase {
        IEnumerable<IOrderEntry> Entries { get; }
        ITable TableFrom { get; }
    }
}
