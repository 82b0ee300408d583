namespace IxteMex.Api.Ipc
{
    public interface IPluginHost
    {
    }
}
