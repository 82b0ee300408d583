namespace Brarovo.Deployment
{
    /// <summary>
    /// An installed component; <see cref="RegistryKey"/> is the path (under HKLM or HKCU) of the
    /// key that holds its settings.
    /// </summary>
    public sealed class RmsComponent
    {
        public RmsComponent(RmsComponentType type, string registryKey)
        {
            Type = type;
            RegistryKey = registryKey;
        }

        public RmsComponentType Type { get; }

        public string RegistryKey { get; }
    }
}
