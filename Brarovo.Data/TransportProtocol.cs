/*
 * Defines the transport protocol choices NONE, UDP and TCP as three shared instances of a class
 * rather than a C# enum. Parse maps exact text to an instance, and VALUES returns them in the
 * order NONE, UDP, TCP. Each instance keeps its text in _Value and a resource key in NameResId.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TransportProtocol")]
    [EnumClass]
    public class TransportProtocol : LocalizableName<TransportProtocol>
    {
        TransportProtocol(String value)
        {
            this.__value = value;
            // For example, UDP gets the key "TRANSPORTPROTOCOL_NAME_UDP".
            this.__nameResId = "TRANSPORTPROTOCOL_NAME_" + value;
        }

        public static TransportProtocol Parse(String value)
        {
            // Matching is ordinal and case-sensitive, so unknown text such as "udp", or null,
            // reaches default and throws ArgumentException.
            switch(value) 
            {
                case "NONE":
                    return NONE;                    
                case "UDP":
                    return UDP;                    
                case "TCP":
                    return TCP;                    
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);                    
            }
        }

        public static TransportProtocol[] VALUES 
        {
            get
            {
                return new TransportProtocol[] {NONE, UDP, TCP};
            }
        }

        private readonly String __value;

        public String _Value 
        {
            get
            {
                return __value;
            }
        }

        private readonly String __nameResId;

        public override String NameResId 
        {
            get
            {
                return __nameResId;
            }
        }

        public static readonly TransportProtocol NONE = new TransportProtocol ("NONE");    
        public static readonly TransportProtocol UDP = new TransportProtocol ("UDP");    
        public static readonly TransportProtocol TCP = new TransportProtocol ("TCP");    
    }
}
