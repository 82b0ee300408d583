using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The reply of a driver command.
    /// </summary>
    [Serializable]
    public class DirectIoResult
    {
        public string Message { get; set; }

        public Document Document { get; set; }
    }
}
