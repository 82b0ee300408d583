namespace Brarovo.CashServer.Services.RemoteServiceContracts
{
    /// <summary>
    /// XML namespace of the cash server's remote (WCF) service contracts; part of the wire contract.
    /// </summary>
    internal static class RemoteServiceNamespace
    {
        /// <summary>
        /// The namespace the hosted remote services share (as 003's contracts spell it out).
        /// </summary>
        public const string SERVICE = "http://braratro.ru/";
    }
}
