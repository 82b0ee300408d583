using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface IOrderType : IEntity
    {
        OrderServiceTypes OrderServiceType { get; }
        bool IsActive { get; }
        string Name { get; }
        bool IsDefaultForServiceType { get; }
    }
}
