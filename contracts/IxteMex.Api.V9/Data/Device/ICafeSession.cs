using System;

namespace IxteMex.Api.Data.Device
{
    public interface ICafeSession
    {
        Guid Id { get; }
    }
}
