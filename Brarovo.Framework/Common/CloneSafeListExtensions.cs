using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common
{
    public static class CloneSafeListExtensions
    {
        /// <summary>A new thread-safe list holding the items of the sequence.</summary>
        public static ICloneableList<T> ToCloneSafeList<T>(this IEnumerable<T> source) => new CloneSafeSynchronizedList<T>(source);
    }
}
