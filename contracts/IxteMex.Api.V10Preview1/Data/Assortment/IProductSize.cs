using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductSize : IEntity
    {
        string Name { get; }
        string KitchenName { get; }
        int MenuIndex { get; }
    }
}
