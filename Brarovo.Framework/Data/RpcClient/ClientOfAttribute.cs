using System;

namespace Brarovo.Framework.Data.RpcClient
{
    /// <summary>
    /// Marks a generated service client with the path of the server service it calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ClientOfAttribute : Attribute
    {
        public ClientOfAttribute(string servicePath)
        {
            ServicePath = servicePath;
        }

        public string ServicePath { get; }
    }
}
