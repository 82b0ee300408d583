using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The result of the marked method must be used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MustUseReturnValueAttribute : Attribute
    {
        public MustUseReturnValueAttribute()
        {
        }

        public MustUseReturnValueAttribute(string justification)
        {
            Justification = justification;
        }

        public string Justification { get; }
    }
}
