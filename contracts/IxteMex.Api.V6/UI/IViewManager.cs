namespace IxteMex.Api.UI
{
    /// <summary>
    /// The front's view manager as a plug-in gets it (the host's PluginViewManager implements it).
    /// </summary>
    public interface IViewManager
    {

    }
}
