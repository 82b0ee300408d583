using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IOrderType of plug-in API V6 (implemented by OrderType).
    /// </summary>
    public interface IOrderType : IEntity
    {
        string Name { get; }
        OrderServiceType OrderServiceType { get; }
        bool IsDefaultForServiceType { get; }
        bool IsActive { get; }
    }
}
