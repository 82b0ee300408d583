using System;

namespace Brarovo.Framework.Data.XmlSerialization.Configuration
{
    /// <summary>
    /// Marks a field that the data access code reads and writes directly, under
    /// <see cref="FieldName"/> when the stored name differs from the field's.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DefineFieldAccessAttribute : Attribute
    {
        public string FieldName { get; set; }
    }
}
