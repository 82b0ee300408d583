namespace IxteMex.Api
{
    public interface IPluginIntegrationService
    {
    }
}
