using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The reply of a driver command.
    /// </summary>
    [Serializable]
    public class DirectIoResult
    {
    }
}
