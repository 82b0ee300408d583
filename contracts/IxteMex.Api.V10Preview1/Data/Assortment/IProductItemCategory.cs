using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductItemCategory : IEntity
    {
        string Code { get; }
    }
}
