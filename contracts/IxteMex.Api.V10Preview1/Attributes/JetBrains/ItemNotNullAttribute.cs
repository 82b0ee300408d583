using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// Marks a collection whose items are never null (code-analysis annotation).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class ItemNotNullAttribute : Attribute
    {
    }
}
