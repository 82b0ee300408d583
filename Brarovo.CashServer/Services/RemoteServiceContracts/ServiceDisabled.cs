/*
 * Empty data contract whose type alone conveys a disabled service.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class ServiceDisabled {}
}
