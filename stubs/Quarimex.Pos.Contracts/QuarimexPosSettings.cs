// Stand-in for Quarimex.Pos.Contracts.QuarimexPosSettings (card/loyalty POS server contract, not served by any registry): the settings pushed to the POS server.
namespace Quarimex.Pos.Contracts
{
    public class QuarimexPosSettings
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string MainServerHost { get; set; }
        public string MqProtocol { get; set; }
        public string MqHost { get; set; }
        public int? MqPort { get; set; }
        public string MqLogin { get; set; }
        public string MqPassword { get; set; }
        public ClientProtocol ClientProtocol { get; set; }
        public int ClientTimeoutInSeconds { get; set; }
        public string Locale { get; set; }
    }
}
