using System;

namespace Brarovo.Framework.Localization
{
    /// <summary>
    /// Marks a class whose user-facing texts come from the localized resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LocalizableAttribute : Attribute
    {
    }
}
