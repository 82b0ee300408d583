using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IPriceCategory of plug-in API V6 (implemented by PriceCategory).
    /// </summary>
    public interface IPriceCategory : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        string Code { get; }
        bool CanApplyManually { get; }
    }
}
