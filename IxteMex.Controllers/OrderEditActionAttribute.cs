using System;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Marks an order edit state method with the screen action it handles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class OrderEditActionAttribute : Attribute
    {
        public OrderEditActionAttribute(OrderEditActions action)
        {
            Action = action;
        }

        public OrderEditActions Action { get; }
    }
}
