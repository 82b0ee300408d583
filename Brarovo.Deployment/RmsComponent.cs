namespace Brarovo.Deployment
{
    /// <summary>
    /// An installed component; <see cref="RegistryKey"/> is the path (under HKLM or HKCU) of the
    /// key that holds its settings.
    /// </summary>
    public sealed class RmsComponent
    {
        public RmsComponent(string registryKey)
        {
            RegistryKey = registryKey;
        }

        public string RegistryKey { get; }
    }
}
