using System;

namespace IxteMex.Common.Utils.DataAnnotations
{
    /// <summary>Marks a model member the screen writes to (user input).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InputAttribute : Attribute
    {
    }
}
