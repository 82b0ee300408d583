using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrder : IEntity
    {
    }
}
