// Part of the AdvancedRpcLib stand-in: one call of a method of a server object, as sent.
using Newtonsoft.Json.Linq;

namespace AdvancedRpcLib.Contracts
{
    public sealed class RpcCall
    {
        /// <summary>The full name of the interface the call goes through.</summary>
        public string ObjectType { get; set; }

        public string Method { get; set; }

        public string[] ParameterTypes { get; set; }

        public JToken[] Arguments { get; set; }
    }
}
