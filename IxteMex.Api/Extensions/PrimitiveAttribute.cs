using System;

namespace IxteMex.Api.Extensions
{
    /// <summary>
    /// Marks an edit action's argument that is a plain value (no entity or stub to resolve), for the actions' code generator (V4's delivery actions name it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class PrimitiveAttribute : Attribute
    {
    }
}
