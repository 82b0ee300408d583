namespace Brarovo.Deployment
{
    /// <summary>
    /// The serializable form of a terminal config's "Update" element (005 SerializableConfig writes and
    /// reads it with XmlSerializer).
    /// </summary>
    public sealed class DeploymentUpdateConfig : IDeploymentUpdateConfig
    {
    }
}
