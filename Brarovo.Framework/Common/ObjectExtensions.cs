using System;

namespace Brarovo.Framework.Common
{
    public static class ObjectExtensions
    {
        /// <summary>The function applied to the value, so a chain can go on through it (<c>sum?.Pipe(Round)</c>).</summary>
        public static TResult Pipe<T, TResult>(this T value, Func<T, TResult> function) => function(value);
    }
}
