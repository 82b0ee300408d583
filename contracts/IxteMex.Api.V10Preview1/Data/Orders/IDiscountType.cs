using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountType : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        bool IsActive { get; }
        bool IsAutomatic { get; }
        bool CanApplyManually { get; }
        bool CanApplyByCardNumber { get; }
        bool DiscountByFlexibleSum { get; }
        bool CanApplyByDiscountCard { get; }
        bool CanApplySelectively { get; }
        bool IsCardLoyalty { get; }
    }
}
