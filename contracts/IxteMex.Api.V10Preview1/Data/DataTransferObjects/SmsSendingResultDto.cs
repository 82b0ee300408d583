using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class SmsSendingResultDto
    {
        public bool IsError { get; set; }
        public string ErrorText { get; set; }
    }
}
