using System;

namespace Brarovo.Framework.Attributes
{
    /// <summary>
    /// Marks a model interface whose instances reach the views through a proxy made by the named
    /// proxy factory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class RequiresProxyAttribute : Attribute
    {
        public string EntityProxyFactoryName { get; set; }
    }
}
