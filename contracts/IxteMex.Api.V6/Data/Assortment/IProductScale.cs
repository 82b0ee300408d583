using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ProductScale as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductScale : IEntity
    {
        string Name { get; }
        IProductSize DefaultSize { get; }
    }
}
