using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class ErrorResult : PostResult
    {
        public ErrorResult(string details)
        {
            Details = details;
        }

        public string Message { get; set; }
        public bool Success { get; set; }
        public string Details { get; }
    }
}
