using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Products serve cheque as print templates see it.</summary>
    public interface IProductsServeCheque : IServiceChequeBase {
        IEnumerable<IOrderEntry> Entries { get; }
    }
}
