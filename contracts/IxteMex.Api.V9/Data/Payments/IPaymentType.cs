using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType : IEntity
    {
        string Name { get; }
    }
}
