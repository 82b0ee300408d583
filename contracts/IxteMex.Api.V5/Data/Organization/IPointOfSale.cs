using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// IPointOfSale of plug-in API V5 (implemented by PointOfSale).
    /// </summary>
    public interface IPointOfSale : IEntity
    {
        bool IsMain { get; }
        IConception Conception { get; }
    }
}
