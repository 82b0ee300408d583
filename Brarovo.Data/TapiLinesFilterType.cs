/*
 * Defines the two ways TAPI lines can be filtered, REGEX and HARDCODE, as a class with two shared
 * instances instead of a C# enum. Parse maps exact text to an instance, and VALUES returns them in
 * declaration order. NameResId gives a key built from the text.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TapiLinesFilterType")]
    [EnumClass]
    public class TapiLinesFilterType : LocalizableName<TapiLinesFilterType>
    {
        TapiLinesFilterType(String value)
        {
            this.__value = value;
            // For REGEX the key is "TAPILINESFILTERTYPE_NAME_REGEX".
            this.__nameResId = "TAPILINESFILTERTYPE_NAME_" + value;
        }

        public static TapiLinesFilterType Parse(String value)
        {
            switch(value) 
            {
                case "REGEX":
                    return REGEX;                    
                case "HARDCODE":
                    return HARDCODE;                    
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);                    
            }
        }

        public static TapiLinesFilterType[] VALUES 
        {
            get
            {
                // A new array is built on each read, so a caller that changes its copy does not
                // affect other callers.
                return new TapiLinesFilterType[] {REGEX, HARDCODE};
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

        public static readonly TapiLinesFilterType REGEX = new TapiLinesFilterType ("REGEX");    
        public static readonly TapiLinesFilterType HARDCODE = new TapiLinesFilterType ("HARDCODE");    
    }
}
