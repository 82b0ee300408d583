using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// Outcome of sending a delivery SMS.
    /// </summary>
    [Serializable]
    public sealed class SmsSendingResultDto
    {
        public bool IsError { get; set; }

        public string ErrorText { get; set; }
    }
}
