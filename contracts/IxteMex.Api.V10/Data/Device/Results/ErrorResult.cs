using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class ErrorResult
    {
        public string Message { get; set; }
    }
}
