namespace Brarovo.Framework.Common.XmlSerialization.DeserializationContexts
{
    /// <summary>
    /// A context that reads a value on its own: every entity comes from the XML read in it, none from
    /// the entities already loaded (a reference to one not in the XML is made as an uninitialized
    /// instance), so the value shares no instance with the caches.
    /// </summary>
    public sealed class StandaloneDeserializationContext : DeserializationContext
    {
    }
}
