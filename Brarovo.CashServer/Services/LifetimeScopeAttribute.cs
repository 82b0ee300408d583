using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Marks a service with the scope of its lifetime.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LifetimeScopeAttribute : Attribute
    {
        public LifetimeScopeAttribute(LifetimeScope scope)
        {
            Scope = scope;
        }

        public LifetimeScope Scope { get; }
    }
}
