/*
 * Empty fault detail; the RMS exchange server raises it until its setup is loaded.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class ServiceUnavailable {}
}
