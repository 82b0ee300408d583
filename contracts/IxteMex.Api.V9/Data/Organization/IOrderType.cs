using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface IOrderType : IEntity
    {
        bool IsActive { get; }
        string Name { get; }
        OrderServiceTypes OrderServiceType { get; }
    }
}
