/*
 * Closed set of three option values kept as static instances. The private constructor means
 * outside code cannot add more, Parse maps a stored string back to the shared instance, and
 * NameResId supplies one localization key per value.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AutoServicePrintTimeOption"), EnumClass]
    public class AutoServicePrintTimeOption : LocalizableName<AutoServicePrintTimeOption>
    {
        public static readonly AutoServicePrintTimeOption NEVER = new AutoServicePrintTimeOption("NEVER");
        public static readonly AutoServicePrintTimeOption BEFORE_PAY = new AutoServicePrintTimeOption("BEFORE_PAY");
        public static readonly AutoServicePrintTimeOption AFTER_PAY = new AutoServicePrintTimeOption("AFTER_PAY");
        
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Builds the resource key by prefixing the raw value, so "AFTER_PAY" gives
        /// "AUTOSERVICEPRINTTIMEOPTION_NAME_AFTER_PAY".
        /// </summary>
        private AutoServicePrintTimeOption(string __value)
        {
            this.__value = __value;
            this.__nameResId = "AUTOSERVICEPRINTTIMEOPTION_NAME_" + __value;
        }

        /// <summary>
        /// Matches exactly and case-sensitively and returns the existing static instance, so
        /// results compare by reference; "never", an empty string or null falls to the default
        /// branch and throws.
        /// </summary>
        public static AutoServicePrintTimeOption Parse(string value)
        {
            switch (value)
            {
                case "NEVER": return NEVER;
                case "BEFORE_PAY": return BEFORE_PAY;
                case "AFTER_PAY": return AFTER_PAY;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a fresh array on every call, so changing it affects no other caller; a new
        /// constant must be added here and in Parse.
        /// </summary>
        public static AutoServicePrintTimeOption[] VALUES
        {
            get { return new[] { NEVER, BEFORE_PAY, AFTER_PAY }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}
