using System;

namespace IxteMex.Api.Extensions
{
    /// <summary>
    /// Marks an edit action's string argument that must not be empty, for the actions' code generator (V4's ChangeDeliveryPhone names it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class NotEmptyAttribute : Attribute
    {
    }
}
