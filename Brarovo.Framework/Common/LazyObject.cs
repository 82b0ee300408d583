using System;
using System.Threading;

namespace Brarovo.Framework.Common
{
    /// <summary>A value made by its factory on first read, once, safely across threads.</summary>
    public sealed class LazyObject<T>
    {
        private readonly Lazy<T> lazy;

        public LazyObject(Func<T> factory)
        {
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));
            lazy = new Lazy<T>(factory, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public T Value => lazy.Value;

        public bool IsValueCreated => lazy.IsValueCreated;
    }
}
