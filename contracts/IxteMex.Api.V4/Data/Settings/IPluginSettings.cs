namespace IxteMex.Api.V4.Data.Settings
{
    public interface IPluginSettings
    {

    }
}
