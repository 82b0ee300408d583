using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// Marks a value that is never null (code-analysis annotation).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
