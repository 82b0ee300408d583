using System;

namespace Brarovo.Framework.Attributes.Contracts
{
    /// <summary>Marks the member that identifies the model (two models with equal values are the same one).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IdentityAttribute : Attribute
    {
    }
}
