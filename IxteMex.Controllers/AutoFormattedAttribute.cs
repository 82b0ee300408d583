using System;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Помечает метод контроллера, код которого оформлен автоматически.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AutoFormattedAttribute : Attribute
    {
    }
}
