using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// Marks a value that may be null (code-analysis annotation).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
