using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// PointOfSale as plug-in API V4 shows it.
    /// </summary>
    public interface IPointOfSale : IEntity
    {
        bool IsMain { get; }
        IConception Conception { get; }
    }
}
