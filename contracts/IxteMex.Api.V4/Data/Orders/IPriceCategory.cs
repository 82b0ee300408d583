using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IPriceCategory of plug-in API V4 (implemented by PriceCategory).
    /// </summary>
    public interface IPriceCategory : IEntity
    {
        string Name { get; }
        bool Deleted { get; }
        string Code { get; }
        bool CanApplyManually { get; }
    }
}
