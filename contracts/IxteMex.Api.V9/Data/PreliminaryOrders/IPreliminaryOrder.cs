using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrder : IEntity
    {
    }
}
