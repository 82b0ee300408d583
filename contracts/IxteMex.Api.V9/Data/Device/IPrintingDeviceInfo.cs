using System;

namespace IxteMex.Api.Data.Device
{
    public interface IPrintingDeviceInfo
    {
        Guid Id { get; }
        string FriendlyName { get; }
    }
}
