namespace IxteMex.Api.Data.DataTransferObjects
{
    public class SmsSendingResultDto
    {
        public bool IsError { get; set; }

        public string ErrorText { get; set; }
    }
}
