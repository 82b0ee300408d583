namespace IxteMex.Api.Data.Brd
{
    public class AddressDto
    {
    }
}
