using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// IOrderType of plug-in API V5 (implemented by OrderType).
    /// </summary>
    public interface IOrderType : IEntity
    {
        string Name { get; }
        OrderServiceType OrderServiceType { get; }
        bool IsDefaultForServiceType { get; }
        bool IsActive { get; }
    }
}
