using System;

namespace IxteMex.Common.Utils.DataAnnotations
{
    /// <summary>
    /// Marks a model member that raises change notifications the screen can bind to;
    /// <see cref="ConverterType"/> names the value converter the screen binds it through, when
    /// it is not bound as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableAttribute : Attribute
    {
        public ObservableAttribute()
        {
        }

        public ObservableAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
