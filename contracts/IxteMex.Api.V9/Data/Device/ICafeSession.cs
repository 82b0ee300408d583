using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Device
{
    public interface ICafeSession : IEntity
    {
        ICashRegisterInfo CashRegister { get; }
        int Number { get; }
    }
}
