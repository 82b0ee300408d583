using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    /// <summary>Helpers on any value (015 V10 also calls them as <c>ObjectExtensions.NotIn(...)</c>).</summary>
    public static class ObjectExtensions
    {
        /// <summary>True when the value equals one of the values.</summary>
        public static bool In<T>(this T value, params T[] values) =>
            values != null && values.Contains(value, EqualityComparer<T>.Default);

        /// <inheritdoc cref="In{T}"/>
        public static bool IsAnyOf<T>(this T value, params T[] values) => value.In(values);

        /// <summary>True when the value equals none of the values.</summary>
        public static bool NotIn<T>(this T value, params T[] values) => !value.In(values);

        /// <summary>The function applied to the value (after <c>?.</c> it runs only for a value that is not null).</summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> func) => func(value);

        /// <inheritdoc cref="Let{T,TResult}"/>
        public static TResult Pipe<T, TResult>(this T value, Func<T, TResult> function) => value.Let(function);

        /// <summary>The function applied to the value when it is not null; else the result type's default (015 V9 calls it).</summary>
        public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> func) where T : class => value != null ? func(value) : default(TResult);
    }
}
