using System;

namespace IxteMex.Api.Extensions
{
    /// <summary>
    /// Tells the edit actions' code generator how to write a marked argument check (V5's delete actions name it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class SourceCodeGeneratorAttribute : Attribute
    {
        /// <summary>The generated check calls only the action's own CheckArgumentsCore.</summary>
        public bool UseOnlyCheckArgumentsCoreMethod { get; set; }
    }
}
