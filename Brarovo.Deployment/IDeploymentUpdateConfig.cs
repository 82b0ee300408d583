namespace Brarovo.Deployment
{
    /// <summary>
    /// The update settings of a terminal's config.xml (its "Update" element), handed to the
    /// updater with the server address.
    /// </summary>
    public interface IDeploymentUpdateConfig
    {
    }
}
