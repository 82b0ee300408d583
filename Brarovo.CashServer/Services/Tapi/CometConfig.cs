// Stand-in for the Comet telephony server's connection settings. The Comet client is not part of
// this build and no file holds its settings, so no Comet connection is configured: Enabled stays
// false until something sets it, and the monitor service falls back to TAPI or to no monitor.
namespace Brarovo.CashServer.Services.Tapi
{
    internal sealed class CometConfig
    {
        public static CometConfig Instance { get; } = new CometConfig();

        public bool Enabled { get; set; }
    }
}
