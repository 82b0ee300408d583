using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductCategory : IEntity
    {
        string Name { get; }
    }
}
