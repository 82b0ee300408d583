using System;

namespace IxteMex.Api.Exceptions
{
    public class DeviceNotStartedException : Exception
    {
    }
}
