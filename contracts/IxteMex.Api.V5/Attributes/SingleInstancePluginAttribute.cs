using System;

namespace IxteMex.Api.V5.Attributes
{
    /// <summary>
    /// Marks a plug-in that runs on one terminal of the group only; the host reads it from the
    /// plug-in type's metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SingleInstancePluginAttribute : Attribute
    {
    }
}
