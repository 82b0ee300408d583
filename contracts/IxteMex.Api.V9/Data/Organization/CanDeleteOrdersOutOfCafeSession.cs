namespace IxteMex.Api.Data.Organization
{
    public class CanDeleteOrdersOutOfCafeSession
    {
    }
}
