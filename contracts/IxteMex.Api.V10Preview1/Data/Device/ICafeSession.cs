using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Device
{
    public interface ICafeSession : IEntity
    {
        int Number { get; }
        DateTime OpenTime { get; }
        ICashRegisterInfo CashRegister { get; }
        IUser ResponsibleManager { get; }
    }
}
