using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// A cash server entity that takes its state from the office server's data class
    /// <typeparamref name="T"/>.
    /// </summary>
    public interface IRmsAssignable<in T>
    {
        /// <summary>Copies the state of <paramref name="source"/>; references are resolved through <paramref name="cache"/>.</summary>
        void ConvertFrom(T source, IDeserializationContext cache);
    }
}
