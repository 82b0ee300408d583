namespace IxteMex.Api.Data.DataTransferObjects
{
    public class SmsSendingResultDto
    {
    }
}
