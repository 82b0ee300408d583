using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IPastOrderHrsTransaction of plug-in API V6 (implemented by PastOrderHrsTransaction).
    /// </summary>
    public interface IPastOrderHrsTransaction : IEntity
    {
        string GuestName { get; }
        string GuestHrsIdentifier { get; }
        string RoomNumber { get; }
    }
}
