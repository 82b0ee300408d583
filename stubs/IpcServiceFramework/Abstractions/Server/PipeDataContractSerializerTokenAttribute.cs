// Stand-in for IpcServiceFramework.Abstractions.Server.PipeDataContractSerializerTokenAttribute:
// names the data contract channel a service's calls travel on.
using System;

namespace IpcServiceFramework.Abstractions.Server
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PipeDataContractSerializerTokenAttribute : Attribute
    {
        public PipeDataContractSerializerTokenAttribute(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }
}
