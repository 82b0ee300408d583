using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Marks a service that the cash server starts and stops with itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ControlledCashServerAttribute : Attribute
    {
    }
}
