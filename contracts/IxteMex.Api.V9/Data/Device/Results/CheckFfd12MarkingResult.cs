namespace IxteMex.Api.Data.Device.Results
{
    public class CheckFfd12MarkingResult
    {
    }
}
