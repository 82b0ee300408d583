using IxteMex.Api.V5.Data.Security;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// ICourierWorkload of plug-in API V5 (implemented by CourierWorkload).
    /// </summary>
    public interface ICourierWorkload
    {
        IUser Courier { get; }
        int DeliveriesCount { get; }
    }
}
