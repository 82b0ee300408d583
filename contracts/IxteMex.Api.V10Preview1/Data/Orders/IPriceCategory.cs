using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPriceCategory : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        string Code { get; }
        bool CanApplyManually { get; }
    }
}
