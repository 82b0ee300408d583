/*
 * Defines the two supported VoIP application choices, OZEKI and PJSIP, as fixed shared instances
 * of a class rather than a C# enum. Parse maps exact text to an instance, and VALUES lists both in
 * order. Each instance exposes its text and a resource key built from it.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("VoipApplication")]
    [EnumClass]
    public class VoipApplication : LocalizableName<VoipApplication>
    {
        /// <summary>
        /// The constructor is private, so OZEKI and PJSIP are the only instances, and Parse returns
        /// the same object for the same text.
        /// </summary>
        VoipApplication(String value)
        {
            this.__value = value;
            this.__nameResId = "VOIPAPPLICATION_NAME_" + value;
        }

        public static VoipApplication Parse(String value)
        {
            switch(value) 
            {
                case "OZEKI":
                    return OZEKI;                    
                case "PJSIP":
                    return PJSIP;                    
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);                    
            }
        }

        public static VoipApplication[] VALUES 
        {
            get
            {
                return new VoipApplication[] {OZEKI, PJSIP};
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

        public static readonly VoipApplication OZEKI = new VoipApplication ("OZEKI");    
        public static readonly VoipApplication PJSIP = new VoipApplication ("PJSIP");    
    }
}
