namespace IxteMex.Api.Data.Settings
{
    public class AddressShowTypeSettings
    {
    }
}
