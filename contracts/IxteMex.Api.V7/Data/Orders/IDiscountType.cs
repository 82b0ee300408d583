using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountType : IEntity
    {
        bool CanApplyByCardNumber { get; }
        bool CanApplyByDiscountCard { get; }
        bool CanApplyManually { get; }
        bool CanApplySelectively { get; }
        bool Deleted { get; }
        bool DiscountByFlexibleSum { get; }
        bool IsActive { get; }
        bool IsAutomatic { get; }
        string Name { get; }
    }
}
