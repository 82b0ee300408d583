using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates the version of the ref safety rules the module was compiled with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        /// <summary>
        /// Applies only to a module, at most once, and is not inherited.
        /// </summary>
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
