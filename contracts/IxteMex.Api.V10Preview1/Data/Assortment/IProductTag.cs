using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductTag : IEntity
    {
        string Value { get; }
        IProductTagGroup Group { get; }
    }
}
