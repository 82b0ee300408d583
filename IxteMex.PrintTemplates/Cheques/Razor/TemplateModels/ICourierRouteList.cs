using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Courier route list as print templates see it.</summary>
    public interface ICourierRouteList : IChequeBase {
        IUser Courier { get; }
        IEnumerable<IDelivery> Deliveries { get; }
    }
}
