using System;

namespace Brarovo.CashServer.Services.DataExchange.Serialization.Wcf
{
    /// <summary>
    /// Marks a type that crosses the service boundary as a value: copied whole, with no entity
    /// identity of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class ValueObjectAttribute : Attribute
    {
    }
}
