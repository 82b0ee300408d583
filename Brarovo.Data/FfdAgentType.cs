/*
 * A class-based enumeration of seven agent types, each carrying its string name, a resource id for
 * its localized name and an integer code. Parse maps an exact name back to the shared instance,
 * VALUES lists all seven in ascending code order, and Code exposes the number.
 */
using System;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("FfdAgentType")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class FfdAgentType : Brarovo.Common.Localization.LocalizableName<FfdAgentType>
    {
        /// <summary>
        /// Codes double from 1 to 64, so each takes its own bit. OR-ing two of them, such as 4 for
        /// PAYMENT_AGENT and 16 for ATTORNEY, gives 20, which no other pair produces. Parse works
        /// on names only, so turning a code back into an instance means searching VALUES.
        /// </summary>
        public static readonly FfdAgentType BANK_PAYMENT_AGENT = new FfdAgentType("BANK_PAYMENT_AGENT", 1);

        public static readonly FfdAgentType BANK_PAYMENT_SUBAGENT = new FfdAgentType("BANK_PAYMENT_SUBAGENT", 2);

        public static readonly FfdAgentType PAYMENT_AGENT = new FfdAgentType("PAYMENT_AGENT", 4);

        public static readonly FfdAgentType PAYMENT_SUBAGENT = new FfdAgentType("PAYMENT_SUBAGENT", 8);

        public static readonly FfdAgentType ATTORNEY = new FfdAgentType("ATTORNEY", 16);

        public static readonly FfdAgentType COMMISSIONER = new FfdAgentType("COMMISSIONER", 32);

        public static readonly FfdAgentType AGENT = new FfdAgentType("AGENT", 64);

        private readonly int code;

        private readonly string __value;

        private readonly string __nameResId;

        /// <summary>
        /// Private, so these seven are the only instances, and comparing them by reference is
        /// sufficient.
        /// </summary>
        private FfdAgentType(string __value, int code)
        {
            this.__value = __value;
            this.__nameResId = "FFDAGENTTYPE_NAME_" + __value;
            this.code = code;
        }

        /// <summary>
        /// Matches names exactly and case-sensitively; an unknown or null name throws
        /// ArgumentException.
        /// </summary>
        public static FfdAgentType Parse(string value)
        {
            switch (value) {
                case "BANK_PAYMENT_AGENT": return BANK_PAYMENT_AGENT;
                case "BANK_PAYMENT_SUBAGENT": return BANK_PAYMENT_SUBAGENT;
                case "PAYMENT_AGENT": return PAYMENT_AGENT;
                case "PAYMENT_SUBAGENT": return PAYMENT_SUBAGENT;
                case "ATTORNEY": return ATTORNEY;
                case "COMMISSIONER": return COMMISSIONER;
                case "AGENT": return AGENT;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a fresh array on each call, so callers may change it freely.
        /// </summary>
        public static FfdAgentType[] VALUES
        {
            get
            {
                return new FfdAgentType[]
                {
                    BANK_PAYMENT_AGENT,
                    BANK_PAYMENT_SUBAGENT,
                    PAYMENT_AGENT,
                    PAYMENT_SUBAGENT,
                    ATTORNEY,
                    COMMISSIONER,
                    AGENT
                };
            }
        }

        public string _Value
        {
            get
            {
                return __value;
            }
        }

        override public string NameResId
        {
            get
            {
                return __nameResId;
            }
        }

        public int Code
        {
            get
            {
                return code;
            }
        }
    }
}
