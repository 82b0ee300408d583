using System;

namespace Brarovo.Framework.Aspects.Attributes
{
    /// <summary>
    /// The marked value is not a text shown to the user, so it is not localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NoLocalizationAttribute : Attribute
    {
    }
}
