/*
 * Data contract with no members, so an instance serializes to an empty object.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts
{
    [DataContract]
    internal sealed class OrderNotFound
    {
    }
}
