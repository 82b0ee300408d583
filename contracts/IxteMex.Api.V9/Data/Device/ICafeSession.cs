using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Device
{
    public interface ICafeSession : IEntity
    {
        ICashRegisterInfo CashRegister { get; }
        int Number { get; }
        DateTime OpenTime { get; }
        IUser ResponsibleManager { get; }
    }
}
