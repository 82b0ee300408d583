using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.Data.Organization
{
    public interface IPointOfSale : IEntity
    {
        string Name { get; }
        IConception Conception { get; }
        ICashRegisterInfo CashRegister { get; }
        bool IsDefault { get; }
    }
}
