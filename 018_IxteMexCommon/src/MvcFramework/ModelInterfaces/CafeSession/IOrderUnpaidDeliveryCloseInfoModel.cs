/*
 * Unpaid delivery entry that reports whether it lets the session close.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IOrderUnpaidDeliveryCloseInfoModel : IOrderDeliveryCloseInfoModel
    {
        bool CanCloseCafeSession { get; }
    }
}
