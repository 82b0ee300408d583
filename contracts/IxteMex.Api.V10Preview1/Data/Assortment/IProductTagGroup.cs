using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductTagGroup : IEntity
    {
        string Name { get; }
    }
}
