/*
 * Defines the two PBX RMS client kinds as fixed shared instances, each pairing its text name with
 * an integer code. Parse turns exact text into an instance, and VALUES lists both in order. _Value
 * exposes the text, and Value exposes the integer: 0 for front office and 1 for back office.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PbxRmsClient")]
    [EnumClass]
    public class PbxRmsClient : LocalizableName<PbxRmsClient>
    {
        readonly int value;

        /// <summary>
        /// Inside this constructor the name value means the string parameter, not the int field.
        /// The field is reached as this.value and receives value2.
        /// </summary>
        PbxRmsClient(String value, int value2)
        {
            this.__value = value;
            this.__nameResId = "PBXRMSCLIENT_NAME_" + value;
            this.value = value2;
        }

        /// <summary>
        /// The match is exact and case-sensitive, so any other text, or null, reaches default and
        /// throws ArgumentException.
        /// </summary>
        public static PbxRmsClient Parse(String value)
        {
            switch(value) 
            {
                case "BRARATRO_FRONT_OFFICE":
                    return BRARATRO_FRONT_OFFICE;                    
                case "BRARATRO_BACK_OFFICE":
                    return BRARATRO_BACK_OFFICE;                    
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);                    
            }
        }

        public static PbxRmsClient[] VALUES 
        {
            get
            {
                return new PbxRmsClient[] {BRARATRO_FRONT_OFFICE, BRARATRO_BACK_OFFICE};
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

        public static readonly PbxRmsClient BRARATRO_FRONT_OFFICE = new PbxRmsClient ("BRARATRO_FRONT_OFFICE", 0);
        public static readonly PbxRmsClient BRARATRO_BACK_OFFICE = new PbxRmsClient ("BRARATRO_BACK_OFFICE", 1);

        /// <summary>
        /// Here value is the int field, e.g. 1 for BRARATRO_BACK_OFFICE, not the _Value text.
        /// </summary>
        public int Value { get { return value; } }
    }
}
