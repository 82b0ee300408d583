/*
 * Holds four period types as shared singleton objects in the same pattern: a string value, a
 * resource key built from it, Parse for exact strings and VALUES in declaration order.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [DataClass("PeriodType")]
    [EnumClass]
    public class PeriodType : LocalizableName<PeriodType>
    {
        #region NAMESPACE
        private readonly string __value;
        private readonly string __nameResId;
        private PeriodType(string __value)
        {
            this.__value = __value;
            // DAY gets the key "PERIODTYPE_NAME_DAY".
            __nameResId = "PERIODTYPE_NAME_" + __value;
        }
        public static PeriodType Parse(string value)
        {
            // A null or differently cased string such as "week" reaches default and throws
            // ArgumentException.
            switch (value)
            {
                case "HOUR":
                    return HOUR;
                case "DAY":
                    return DAY;
                case "WEEK":
                    return WEEK;
                case "MOUNTH":
                    return MOUNTH;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
        public static PeriodType[] VALUES
        {
            // A new constant must be added both here and in Parse, or one of them will not know
            // it.
            get { return new[] { HOUR, DAY, WEEK, MOUNTH }; }
        }
        public string _Value
        {
            get { return __value; }
        }
        public override string NameResId
        {
            get { return __nameResId; }
        }
        public static readonly PeriodType HOUR = new PeriodType("HOUR");
        public static readonly PeriodType DAY = new PeriodType("DAY");
        public static readonly PeriodType WEEK = new PeriodType("WEEK");
        /// <summary>
        /// Parse, VALUES and the resource key all use the spelling MOUNTH, so stored strings must
        /// match it exactly.
        /// </summary>
        public static readonly PeriodType MOUNTH = new PeriodType("MOUNTH");
        #endregion
    }
}
