using System;

namespace IxteMex.Api.Data.Device
{
    public interface IWaiterTeam
    {
        Guid Id { get; }
    }
}
