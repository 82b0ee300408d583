// Stand-in for Quarimex.Pos.Contracts.PingResult (card/loyalty POS server contract, not served by any registry): the POS server's answer to a ping.
using System;

namespace Quarimex.Pos.Contracts
{
    public class PingResult
    {
        public bool IsPosSettingsAbsent { get; set; }
        public bool IsOffline { get; set; }
        public bool IsOfflineNotSupported { get; set; }
        public DateTime? LastExchangeDate { get; set; }
        public bool? IsProblemProcessingRequest { get; set; }
        public bool? IsRabbitMqAvailable { get; set; }
        public bool? IsLatestVersion { get; set; }
        public string LastSyncError { get; set; }
    }
}
