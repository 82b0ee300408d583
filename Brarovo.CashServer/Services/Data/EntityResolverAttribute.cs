using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Names the resolver of the entity that a data contract method returns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EntityResolverAttribute : Attribute
    {
        public Type ResolverType { get; set; }
    }
}
