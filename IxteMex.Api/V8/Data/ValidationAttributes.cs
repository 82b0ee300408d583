using System;

namespace IxteMex.Api.V8.Data
{
    /// <summary>
    /// Marks a projection's property whose value is to be validated as an object; with
    /// <see cref="ValidateNullProperty"/> a null value is validated too (the V8 projections mark their
    /// optional references and texts so).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    internal sealed class ValidateObjectAttribute : Attribute
    {
        public bool ValidateNullProperty { get; set; }
    }

    /// <summary>
    /// Marks a projection's text property that must hold a non-blank value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    internal sealed class ValidateNotNullOrWhitespaceAttribute : Attribute
    {
    }
}
