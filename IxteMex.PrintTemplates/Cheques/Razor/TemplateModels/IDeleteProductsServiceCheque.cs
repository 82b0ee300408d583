using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delete products service cheque as print templates see it.</summary>
    public interface IDeleteProductsServiceCheque : IServiceChequeBase {
        string DeleteReason { get; }
        IEnumerable<IOrderEntry> Entries { get; }
    }
}
