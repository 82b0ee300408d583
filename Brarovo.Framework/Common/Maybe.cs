using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>A value or none; <c>default</c> is <see cref="Empty"/>.</summary>
    [Serializable]
    public struct Maybe<T> : IEquatable<Maybe<T>>
    {
        private readonly T value;

        public Maybe(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public static Maybe<T> Empty => default(Maybe<T>);

        public static Maybe<T> Return(T value) => new Maybe<T>(value);

        public bool HasValue { get; }

        public bool IsEmpty => !HasValue;

        /// <summary>The value; an empty Maybe gives the default of <typeparamref name="T"/>.</summary>
        public T Value => value;

        public T GetValueOrDefault(T defaultValue = default(T)) => HasValue ? value : defaultValue;

        /// <summary>The value, or what the factory makes when there is none (it is called only then).</summary>
        public T GetValueOrDefault(Func<T> defaultValueFactory) => HasValue ? value : defaultValueFactory();

        /// <summary>The selector's result of the value; empty stays empty.</summary>
        public Maybe<TResult> Select<TResult>(Func<T, TResult> selector) =>
            HasValue ? new Maybe<TResult>(selector(value)) : Maybe<TResult>.Empty;

        public bool Equals(Maybe<T> other) =>
            HasValue == other.HasValue && (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));

        public override bool Equals(object obj) => obj is Maybe<T> other && Equals(other);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(value) : 0;

        public override string ToString() => HasValue ? "Just(" + value + ")" : "Nothing";
    }
}
