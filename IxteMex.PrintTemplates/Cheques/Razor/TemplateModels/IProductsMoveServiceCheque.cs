using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Products move service cheque as print templates see it.</summary>
    public interface IProductsMoveServiceCheque : IServiceChequeBase {
        IEnumerable<IOrderEntry> Entries { get; }
        IOrder OrderFrom { get; }
    }
}
