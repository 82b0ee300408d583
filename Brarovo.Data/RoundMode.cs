/*
 * Defines a closed set of three rounding modes, UP, DOWN and MATH, as instances of a class whose
 * constructor is private. Each instance carries its name, a resource id derived from that name,
 * and an integer exposed as BigDecimalRoundMode.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("RoundMode")]
    public class RoundMode : LocalizableName<RoundMode>
    {
        private readonly Int32 bigDecimalRoundMode;

        public static readonly RoundMode 
            UP = new RoundMode("UP", 0),
            DOWN = new RoundMode("DOWN", 1),
            MATH = new RoundMode("MATH", 4);

        /// <summary>
        /// Case-sensitive exact match: "MATH" returns MATH, and any other string, including null,
        /// throws ArgumentException.
        /// </summary>
        public static RoundMode Parse(String value)
        {
            switch (value)
            {
                case "UP":
                    return UP;
                case "DOWN":
                    return DOWN;
                case "MATH":
                    return MATH;
            }
            throw new System.ArgumentException("Undefined enum constant:" + value);
        }

        private readonly System.String __value;
        private readonly System.String __nameResId;

        RoundMode(System.String __value, Int32 bigDecimalRoundMode)
        {
            this.__value = __value;
            // For DOWN this gives "ROUNDMODE_NAME_DOWN".
            this.__nameResId = "ROUNDMODE_NAME_" + __value;
            this.bigDecimalRoundMode = bigDecimalRoundMode;
        }

        public static RoundMode[] VALUES
        {
            // Builds a new array on every read, in declaration order.
            get { return new RoundMode[] { UP, DOWN, MATH }; }
        }

        public override System.String NameResId { get { return __nameResId; } }

        public Int32 BigDecimalRoundMode
        {
            get { return this.bigDecimalRoundMode; }
        }

        public System.String _Value { get { return __value; } }
    }
}
