using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery sticker as XSLT cheque templates see it.</summary>
    public interface IDeliverySticker
    {
        IChequeSettings Settings { get; }
        int DeliveryNumber { get; }
        DateTime DeliverTime { get; }
        IDeliveryStickerOrderItemInfo OrderItem { get; }
    }
}
