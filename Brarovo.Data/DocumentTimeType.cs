/*
 * A class-based enumeration with three fixed instances, each holding its string value and a
 * resource id for its localized name. The constructor is private, so no other instances exist and
 * references can be compared directly.
 */
using System;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("DocumentTimeType")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class DocumentTimeType : Brarovo.Common.Localization.LocalizableName<DocumentTimeType>
    {
        public static readonly DocumentTimeType SPECIFIC_TIME = new DocumentTimeType("SPECIFIC_TIME");

        public static readonly DocumentTimeType CURRENT_TIME = new DocumentTimeType("CURRENT_TIME");

        public static readonly DocumentTimeType SESSION_END_TIME = new DocumentTimeType("SESSION_END_TIME");

        private readonly string __value;

        private readonly string __nameResId;

        private DocumentTimeType(string __value)
        {
            this.__value = __value;
            // Builds the resource key from the value; for example, CURRENT_TIME gives
            // DOCUMENTTIMETYPE_NAME_CURRENT_TIME.
            this.__nameResId = "DOCUMENTTIMETYPE_NAME_" + __value;
        }

        /// <summary>
        /// Exact, case-sensitive match that returns the shared instance. Any other string,
        /// including null or "current_time", throws ArgumentException.
        /// </summary>
        public static DocumentTimeType Parse(string value)
        {
            switch (value) {
                case "SPECIFIC_TIME": return SPECIFIC_TIME;
                case "CURRENT_TIME": return CURRENT_TIME;
                case "SESSION_END_TIME": return SESSION_END_TIME;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every call, so a caller that changes it cannot alter the set other
        /// callers see.
        /// </summary>
        public static DocumentTimeType[] VALUES
        {
            get
            {
                return new DocumentTimeType[]
                {
                    SPECIFIC_TIME,
                    CURRENT_TIME,
                    SESSION_END_TIME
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
    }
}
