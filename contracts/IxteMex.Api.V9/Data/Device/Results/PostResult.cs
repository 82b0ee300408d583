namespace IxteMex.Api.Data.Device.Results
{
    public class PostResult
    {
    }
}
