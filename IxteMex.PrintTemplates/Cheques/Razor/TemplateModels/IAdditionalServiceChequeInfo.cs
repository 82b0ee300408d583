using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Additional service cheque info as print templates see it.</summary>
    public interface IAdditionalServiceChequeInfo {
        IEnumerable<IOrderItem> AddedOrderItems { get; }
    }
}
