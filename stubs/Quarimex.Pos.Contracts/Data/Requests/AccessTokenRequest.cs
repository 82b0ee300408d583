// Stand-in for Quarimex.Pos.Contracts.Data.Requests.AccessTokenRequest (card/loyalty POS server contract, not served by any registry): the request for an access token.
namespace Quarimex.Pos.Contracts.Data.Requests
{
    public class AccessTokenRequest
    {
        public AccessTokenRequest(string login, string password, string terminalId, string clientProtocol, string clientType, string clientVersion, string machineName)
        {
            Login = login;
            Password = password;
            TerminalId = terminalId;
            ClientProtocol = clientProtocol;
            ClientType = clientType;
            ClientVersion = clientVersion;
            MachineName = machineName;
        }

        public string Login { get; set; }
        public string Password { get; set; }
        public string TerminalId { get; set; }
        public string ClientProtocol { get; set; }
        public string ClientType { get; set; }
        public string ClientVersion { get; set; }
        public string MachineName { get; set; }
    }
}
