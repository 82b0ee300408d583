using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public interface ICourierWorkload
    {
        IUser Courier { get; }
        int DeliveriesCount { get; }
    }
}
