using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface IOrderType : IEntity
    {
        string Name { get; }
        OrderServiceTypes OrderServiceType { get; }
        bool IsDefaultForServiceType { get; }
        bool IsActive { get; }
    }
}
