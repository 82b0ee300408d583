using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface ICookingPlaceType : IEntity
    {
        string Name { get; }
    }
}
