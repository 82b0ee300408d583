using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductScale : IEntity
    {
        string Name { get; }
        IProductSize DefaultSize { get; }
    }
}
