using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery order info as XSLT cheque templates see it.</summary>
    public interface IDeliveryOrderInfo
    {
        ITotalSumsInfo TotalSumsInfo { get; }
        IEnumerable<IDeliveryGuest> EntriesByGuests { get; }
        IEnumerable<IDiscountInfo> Discounts { get; }
        IEnumerable<IPaymentInfo> Payments { get; }
        IEnumerable<IVatInfo> Vats { get; }
        IEnumerable<IPaymentInfo> Prepays { get; }
    }
}
