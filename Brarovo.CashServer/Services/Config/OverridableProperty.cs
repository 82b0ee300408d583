/*
 * Value read through a getter delegate unless an override is set; Override switches to a fixed
 * value and DisableOverride switches back to the getter.
 */
using System;

namespace Brarovo.CashServer.Services.Config
{
    public sealed class OverridableProperty<T>
    {
        private T valueOverride;
        private bool useOverride;

        private readonly Func<T> getter;

        public T Value
        {
            get
            {
                // While no override is active, the getter runs on every read, so its result is
                // never cached.
                return useOverride ? valueOverride : getter();
            }
        }

        public OverridableProperty(Func<T> getter)
        {
            this.getter = getter;
        }

        public void Override(T newValueOverride)
        {
            valueOverride = newValueOverride;
            useOverride = true;
        }

        public void DisableOverride()
        {
            useOverride = false;
        }

        public static implicit operator T(OverridableProperty<T> source)
        {
            return source.Value;
        }
    }
}
