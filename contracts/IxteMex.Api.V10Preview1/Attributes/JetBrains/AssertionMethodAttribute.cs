using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// Marks a method that stops execution when its condition fails (code-analysis annotation).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }
}
