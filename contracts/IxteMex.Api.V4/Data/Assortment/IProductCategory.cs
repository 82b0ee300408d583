using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Assortment
{
    public interface IProductCategory : IEntity
    {

    }
}
