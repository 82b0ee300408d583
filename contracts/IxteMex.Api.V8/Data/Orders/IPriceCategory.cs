using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPriceCategory : IEntity
    {
        bool CanApplyManually { get; }
        string Code { get; }
        bool Deleted { get; }
        string Name { get; }
    }
}
