using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class OkResult
    {
        public string Message { get; set; }
    }
}
