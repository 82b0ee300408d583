using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    public static class CacheExtensions
    {
        /// <summary>
        /// The function with its results kept per argument: it runs once for each argument (a null
        /// result is kept too). With <paramref name="threadSafe"/> the kept results are shared safely
        /// across threads; without it the memoized function is for one thread only.
        /// </summary>
        public static Func<TArg, TResult> Memoize<TArg, TResult>(Func<TArg, TResult> function, bool threadSafe)
        {
            if (function == null)
                throw new ArgumentNullException(nameof(function));
            if (threadSafe)
            {
                var cache = new Cache<TArg, TResult>(function);
                return arg => cache[arg];
            }

            var results = new Dictionary<TArg, TResult>();
            return arg =>
            {
                if (!results.TryGetValue(arg, out var result))
                {
                    result = function(arg);
                    results.Add(arg, result);
                }
                return result;
            };
        }
    }
}
