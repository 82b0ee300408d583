/*
 * Closed set of three named constants held as static readonly instances; Parse turns a stored
 * string into one of them and NameResId gives each a localization resource key.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ChequeReceiveType"), EnumClass]
    public class ChequeReceiveType : LocalizableName<ChequeReceiveType>
    {
        public static readonly ChequeReceiveType PRINT = new ChequeReceiveType("PRINT");
        public static readonly ChequeReceiveType REQUEST_ON_PAY = new ChequeReceiveType("REQUEST_ON_PAY");
        public static readonly ChequeReceiveType EMAIL = new ChequeReceiveType("EMAIL");
        
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Private, so other code cannot create instances beyond the three fields; for example
        /// "EMAIL" yields the resource key "CHEQUERECEIVETYPE_NAME_EMAIL".
        /// </summary>
        private ChequeReceiveType(string __value)
        {
            this.__value = __value;
            this.__nameResId = "CHEQUERECEIVETYPE_NAME_" + __value;
        }

        /// <summary>
        /// Case-sensitive: "Print" or null reaches the default branch and throws ArgumentException,
        /// while "PRINT" returns the very object held in the PRINT field.
        /// </summary>
        public static ChequeReceiveType Parse(string value)
        {
            switch (value)
            {
                case "PRINT": return PRINT;
                case "REQUEST_ON_PAY": return REQUEST_ON_PAY;
                case "EMAIL": return EMAIL;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array per call; keep its contents and order in step with the fields and the
        /// Parse cases when a constant is added.
        /// </summary>
        public static ChequeReceiveType[] VALUES
        {
            get { return new[] { PRINT, REQUEST_ON_PAY, EMAIL }; }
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
