namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery bill as XSLT cheque templates see it.</summary>
    public interface IDeliveryBill
    {
        IChequeSettings Settings { get; }
        IDeliveryInfo DeliveryInfo { get; }
        IDeliveryOrderInfo DeliveryOrderInfo { get; }
        IBillFooter BillFooter { get; }
    }
}
