using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery order entry info as XSLT cheque templates see it.</summary>
    public interface IDeliveryOrderEntryInfo
    {
        bool IsModifier { get; }
        bool IsPrechequePrintable { get; }
        string Name { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Sum { get; }
        string MeasuringUnitName { get; }
        IEnumerable<IDiscountInfo> Discounts { get; }
    }
}
