using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ProductCategory as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductCategory : IEntity
    {
        string Name { get; }
    }
}
