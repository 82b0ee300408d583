using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// A failed device task with the details of the failure.
    /// </summary>
    [Serializable]
    public class ErrorResult : PostResult
    {
        public ErrorResult(string details)
        {
            Details = details;
        }

        public string Details { get; set; }
    }
}
