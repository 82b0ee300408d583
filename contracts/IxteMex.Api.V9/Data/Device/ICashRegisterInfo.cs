using System;

namespace IxteMex.Api.Data.Device
{
    public interface ICashRegisterInfo
    {
        Guid Id { get; }
    }
}
