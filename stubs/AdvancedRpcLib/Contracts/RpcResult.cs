// Part of the AdvancedRpcLib stand-in: the answer to an RpcCall.
using Newtonsoft.Json.Linq;

namespace AdvancedRpcLib.Contracts
{
    public sealed class RpcResult
    {
        public bool Ok { get; set; }

        public JToken Value { get; set; }

        public string Error { get; set; }
    }
}
