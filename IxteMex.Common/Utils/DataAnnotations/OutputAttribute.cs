using System;

namespace IxteMex.Common.Utils.DataAnnotations
{
    /// <summary>
    /// Marks a model member the screen shows; <see cref="ConverterType"/> names the value converter
    /// the screen shows it through, when it is not shown as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutputAttribute : Attribute
    {
        public OutputAttribute()
        {
        }

        public OutputAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
