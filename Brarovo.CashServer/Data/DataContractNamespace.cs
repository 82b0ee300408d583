using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// XML namespaces of the data contracts (DTOs) the remote services exchange.
    /// </summary>
    internal static class DataContractNamespace
    {
        /// <summary>
        /// Namespace of the message DTOs, the one the remote service contracts use.
        /// </summary>
        public const string Messages = RemoteServiceNamespace.SERVICE;
    }
}
