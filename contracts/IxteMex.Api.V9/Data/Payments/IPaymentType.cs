using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType : IEntity
    {
        object BaseType { get; }
        bool IsPayOnWaiterAllowed();
        string Name { get; }
    }
}
