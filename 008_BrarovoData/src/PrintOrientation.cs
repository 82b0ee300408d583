/*
 * Defines a closed set of three print orientations as an enum-like class. Each instance keeps its
 * text value and a localization key made from that value with a fixed prefix. Parse turns the
 * exact text back into the matching shared static instance, so parsed values compare equal by
 * reference to the constants.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrintOrientation")]
    [EnumClass]
    public class PrintOrientation : LocalizableName<PrintOrientation>
    {
        public static readonly PrintOrientation DEFAULT = new PrintOrientation("DEFAULT");

        public static readonly PrintOrientation TOP_TO_BOTTOM = new PrintOrientation("TOP_TO_BOTTOM");

        public static readonly PrintOrientation BOTTOM_TO_TOP = new PrintOrientation("BOTTOM_TO_TOP");

        /// <summary>
        /// Matching is exact and case-sensitive; null, empty or any other text falls to the default
        /// branch and throws ArgumentException.
        /// </summary>
        public static PrintOrientation Parse(string value)
        {
            switch (value)
            {
                case "DEFAULT":
                    return DEFAULT;
                case "TOP_TO_BOTTOM":
                    return TOP_TO_BOTTOM;
                case "BOTTOM_TO_TOP":
                    return BOTTOM_TO_TOP;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        private readonly string __value;

        private readonly string __nameResId;
        
        /// <summary>
        /// A new array is built on every read, so changing its slots never replaces the static
        /// constants.
        /// </summary>
        public static PrintOrientation[] VALUES => new[]
        {
            DEFAULT,
            TOP_TO_BOTTOM,
            BOTTOM_TO_TOP
        };

        public string _Value => __value;

        public override string NameResId => __nameResId;

        private PrintOrientation(string __value)
        {
            this.__value = __value;
            // For example, the value TOP_TO_BOTTOM gives the key
            // PRINTORIENTATION_NAME_TOP_TO_BOTTOM.
            __nameResId = "PRINTORIENTATION_NAME_" + __value;
        }
    }
}
