using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// ProductCategory as plug-in API V4 shows it.
    /// </summary>
    public interface IProductCategory : IEntity
    {
        string Name { get; }
    }
}
