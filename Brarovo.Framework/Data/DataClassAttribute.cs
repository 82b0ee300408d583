using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Names a class on the wire: the XML "cls" attribute of its instances holds RpcId.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class DataClassAttribute : Attribute
    {
        public DataClassAttribute()
        {
        }

        public DataClassAttribute(string rpcId)
        {
            RpcId = rpcId;
        }

        /// <summary>The name of the class on the wire.</summary>
        public string RpcId { get; set; }
    }
}
