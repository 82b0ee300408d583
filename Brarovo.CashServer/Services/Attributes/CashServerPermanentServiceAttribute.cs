using System;

namespace Brarovo.CashServer.Services.Attributes
{
    /// <summary>
    /// Marks a cash server service that lives as long as the cash server itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CashServerPermanentServiceAttribute : Attribute
    {
    }
}
