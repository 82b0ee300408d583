using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// Whether sending an SMS failed, and why.
    /// </summary>
    [Serializable]
    public sealed class SmsSendingResultDto
    {
        public bool IsError { get; set; }

        public string ErrorText { get; set; }
    }
}
