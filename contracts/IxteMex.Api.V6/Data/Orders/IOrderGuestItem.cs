using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IOrderGuestItem of plug-in API V6 (implemented by OrderGuestItem).
    /// </summary>
    public interface IOrderGuestItem : IEntity
    {
        string Name { get; }
        int Rank { get; }
    }
}
