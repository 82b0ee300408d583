using System;

namespace Brarovo.Framework.Common.Aop
{
    /// <summary>The name and description a handler class is shown with.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DescriptorAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }
    }
}
