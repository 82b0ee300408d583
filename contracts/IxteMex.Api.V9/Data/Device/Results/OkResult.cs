using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class OkResult : PostResult
    {
        public OkResult(bool warnings)
        {
            Warnings = warnings;
        }

        public string Message { get; set; }
        public bool Success { get; set; }
        public bool Warnings { get; }
    }
}
