using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The values of the marked element are taken from the members of the named type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ValueProviderAttribute : Attribute
    {
        public ValueProviderAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
