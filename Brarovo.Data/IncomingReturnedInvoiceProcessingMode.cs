/*
 * Models a closed set of three return-processing modes as shared singleton objects rather than a
 * C# enum, each holding its string value and a resource key built from it. Parse turns a stored
 * string back into the shared instance, and VALUES lists all three in declaration order.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [DataClass("IncomingReturnedInvoiceProcessingMode")]
    [EnumClass]
    public class IncomingReturnedInvoiceProcessingMode : LocalizableName<IncomingReturnedInvoiceProcessingMode>
    {
        #region NAMESPACE
        private readonly String __value;
        private readonly String __nameResId;
        /// <summary>
        /// Private, so code outside this class cannot create instances beyond the three static
        /// fields below.
        /// </summary>
        private IncomingReturnedInvoiceProcessingMode(String __value)
        {
            this.__value = __value;
            // For RETURN_GOOD the key becomes
            // "INCOMINGRETURNEDINVOICEPROCESSINGMODE_NAME_RETURN_GOOD".
            __nameResId = "INCOMINGRETURNEDINVOICEPROCESSINGMODE_NAME_" + __value;
        }
        public static  IncomingReturnedInvoiceProcessingMode Parse(String value)
        {
            // Matching is exact and case-sensitive, so "return_good" or null falls to default and
            // throws.
            switch (value)
            {
                case "RETURN_DISH":
                    return RETURN_DISH;
                case "RETURN_GOOD":
                    return RETURN_GOOD;
                case "DO_NOT_RETURN":
                    return DO_NOT_RETURN;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
        public static IncomingReturnedInvoiceProcessingMode[] VALUES
        {
            // Builds a new array on each call, so a caller that alters it does not affect other
            // callers.
            get {return new[] {RETURN_DISH,RETURN_GOOD,DO_NOT_RETURN}; }
        }
        public String _Value
        {
            get { return __value; }
        }
        public override String NameResId
        {
            get { return __nameResId; }
        }
        public static readonly IncomingReturnedInvoiceProcessingMode RETURN_DISH = new IncomingReturnedInvoiceProcessingMode("RETURN_DISH");
        public static readonly IncomingReturnedInvoiceProcessingMode RETURN_GOOD = new IncomingReturnedInvoiceProcessingMode("RETURN_GOOD");
        public static readonly IncomingReturnedInvoiceProcessingMode DO_NOT_RETURN = new IncomingReturnedInvoiceProcessingMode("DO_NOT_RETURN");
        #endregion
    }
}
