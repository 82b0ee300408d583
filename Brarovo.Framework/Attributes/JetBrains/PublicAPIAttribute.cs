using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The marked element is public API: it is kept even when nothing in this code base uses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute()
        {
        }

        public PublicAPIAttribute(string comment)
        {
            Comment = comment;
        }

        public string Comment { get; }
    }
}
