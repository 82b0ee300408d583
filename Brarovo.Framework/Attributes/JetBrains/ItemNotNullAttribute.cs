using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// The items of the marked collection (or the result of the marked task) are never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class ItemNotNullAttribute : Attribute
    {
    }
}
