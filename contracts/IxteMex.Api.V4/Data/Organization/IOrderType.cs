using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// IOrderType of plug-in API V4 (implemented by OrderType).
    /// </summary>
    public interface IOrderType : IEntity
    {
        string Name { get; }
        OrderServiceType OrderServiceType { get; }
        bool IsDefaultForServiceType { get; }
        bool IsActive { get; }
    }
}
