namespace IxteMex.Api.Management
{
    public interface IManagementService
    {
    }
}
