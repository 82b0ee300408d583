using IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession
{
    /// <summary>
    /// A delivery listed when the cafe session closes, as the plug-in API sees it: only why it is
    /// listed.
    /// </summary>
    public interface IOrderDeliveryCloseInfoModelBase
    {
        OrderDeliveryCloseInfoStatus Status { get; }
    }
}
