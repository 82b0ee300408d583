using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Names the data field that a settings property reads and writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FieldAttribute : Attribute
    {
        public FieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
