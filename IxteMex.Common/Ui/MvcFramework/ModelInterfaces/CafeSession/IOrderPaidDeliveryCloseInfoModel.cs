namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
    /// <summary>
    /// Delivery row on the close-shift screen for a delivery that is paid but not closed; its status is always Paid.
    /// </summary>
    public interface IOrderPaidDeliveryCloseInfoModel : IOrderDeliveryCloseInfoModel
    {
    }
}
