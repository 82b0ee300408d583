namespace IxteMex.Api.Data.Organization.Sections
{
    public class RestaurantSectionImage
    {
    }
}
