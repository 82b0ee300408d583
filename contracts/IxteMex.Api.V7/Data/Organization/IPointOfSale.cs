using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.Data.Organization
{
    public interface IPointOfSale : IEntity
    {
        ICashRegisterInfo CashRegister { get; }
        IConception Conception { get; }
        string Name { get; }
    }
}
