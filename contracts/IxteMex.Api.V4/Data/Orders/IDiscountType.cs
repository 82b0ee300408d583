using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IDiscountType of plug-in API V4 (implemented by DiscountType).
    /// </summary>
    public interface IDiscountType : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        bool IsActive { get; }
        bool CanApplyManually { get; }
        bool CanApplyByCardNumber { get; }
        bool DiscountByFlexibleSum { get; }
        bool CanApplyByDiscountCard { get; }
        bool CanApplySelectively { get; }
    }
}
