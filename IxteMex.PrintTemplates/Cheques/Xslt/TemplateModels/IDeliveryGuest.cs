using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery guest as XSLT cheque templates see it.</summary>
    public interface IDeliveryGuest
    {
        string Name { get; }
        decimal Sum { get; }
        IEnumerable<IDeliveryOrderEntryInfo> DeliveryItems { get; }
    }
}
