/*
 * Root entity holding a public key in PEM text form and a policy level string. The caller supplies
 * its ID.
 */
using System;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity]
    public sealed class PluginValidationData: FrontEntity
    {
        public string PublicKeyPem { get; set; }

        public string PolicyLevel { get; set; }

        private PluginValidationData()
        {
        }

        public PluginValidationData(Guid id): base(id)
        {
        }
    }
}
