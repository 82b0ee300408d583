/*
 * Defines a closed set of NAT traversal choices as a class with four shared instances instead of a
 * C# enum. Parse maps exact upper-case text to one of those instances, and VALUES lists them in
 * declaration order. Each instance carries its text in _Value and a name resource key in
 * NameResId, built from the prefix and that text, e.g. "NATTRAVERSALMETHOD_NAME_STUN".
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("NatTraversalMethod")]
    [EnumClass]
    public class NatTraversalMethod : LocalizableName<NatTraversalMethod>
    {
        /// <summary>
        /// With no access modifier the constructor is private, so the four static fields below are
        /// the only instances. Parse("STUN") therefore returns the same object every time, and
        /// comparing by reference works.
        /// </summary>
        NatTraversalMethod(String value)
        {
            this.__value = value;
            this.__nameResId = "NATTRAVERSALMETHOD_NAME_" + value;
        }

        public static NatTraversalMethod Parse(String value)
        {
            // Matching is exact and case-sensitive, so "stun" or a null string falls to default
            // and throws ArgumentException.
            switch(value) 
            {
                case "AUTO":
                    return AUTO;                    
                case "STUN":
                    return STUN;                    
                case "TURN":
                    return TURN;                    
                case "NONE":
                    return NONE;                    
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);                    
            }
        }

        public static NatTraversalMethod[] VALUES 
        {
            get
            {
                return new NatTraversalMethod[] {AUTO, STUN, TURN, NONE};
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

        public static readonly NatTraversalMethod AUTO = new NatTraversalMethod ("AUTO");    
        public static readonly NatTraversalMethod STUN = new NatTraversalMethod ("STUN");    
        public static readonly NatTraversalMethod TURN = new NatTraversalMethod ("TURN");    
        public static readonly NatTraversalMethod NONE = new NatTraversalMethod ("NONE");    
    }
}
