namespace IxteMex.Api.Common
{
    public interface IManagementService
    {
    }
}
