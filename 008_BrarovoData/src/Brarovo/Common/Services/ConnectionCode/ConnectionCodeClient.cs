/*
 * Data contracts for a connection-code exchange. TerminalInfo pairs a code with a server URL, an
 * agent id and a terminal id. CodePushRequest sends the URL and the two ids without a code, and
 * CodePopRequest sends only a code. Each DataMember name fixes the camelCase JSON key, whatever
 * the C# member is called.
 */
using System.Runtime.Serialization;

namespace Brarovo.Common.Services.ConnectionCode;

[DataContract]
public sealed class TerminalInfo
{
    [DataMember(Name = "code")]
    public string? Code { get; set; }

    [DataMember(Name = "serverUrl")]
    public string? ServerUrl { get; set; }

    [DataMember(Name = "agentId")]
    public Guid AgentId { get; set; }

    [DataMember(Name = "terminalId")]
    public Guid TerminalId { get; set; }
}

[DataContract]
internal sealed class CodePushRequest
{
    [DataMember(Name = "serverUrl")]
    public string? ServerUrl;

    [DataMember(Name = "agentId")]
    public Guid AgentId;

    [DataMember(Name = "terminalId")]
    public Guid TerminalId;

    public CodePushRequest(string? serverUrl, Guid agentId, Guid terminalId)
    {
        ServerUrl = serverUrl;
        AgentId = agentId;
        TerminalId = terminalId;
    }
}

[DataContract]
internal sealed class CodePopRequest
{
    [DataMember(Name = "code")]
    public int Code;

    public CodePopRequest(int code)
    {
        Code = code;
    }
}
