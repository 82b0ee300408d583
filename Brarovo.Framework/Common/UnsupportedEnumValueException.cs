using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Thrown by a switch over <typeparamref name="T"/> that meets a value it has no branch for.</summary>
    public class UnsupportedEnumValueException<T> : ArgumentOutOfRangeException
    {
        public UnsupportedEnumValueException(T value)
            : this(null, value)
        {
        }

        public UnsupportedEnumValueException(string paramName, T value)
            : base(paramName, value, $"Unsupported {typeof(T).Name} value: {value}.")
        {
            Value = value;
        }

        public T Value { get; }
    }
}
