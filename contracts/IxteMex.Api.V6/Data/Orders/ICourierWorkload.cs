using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// ICourierWorkload of plug-in API V6 (implemented by CourierWorkload).
    /// </summary>
    public interface ICourierWorkload
    {
        IUser Courier { get; }
        int DeliveriesCount { get; }
    }
}
