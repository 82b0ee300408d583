using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IPriceCategory of plug-in API V5 (implemented by PriceCategory).
    /// </summary>
    public interface IPriceCategory : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        string Code { get; }
        bool CanApplyManually { get; }
    }
}
