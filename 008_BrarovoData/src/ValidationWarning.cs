/*
 * Enumeration-like class with two fixed warnings, one about a supplier price deviation limit and
 * one about a document date in the past. Parse maps their text to the shared instances and throws
 * ArgumentException for anything else. NameResId gives a key formed from VALIDATIONWARNING_NAME_
 * followed by the constant text.
 */
using System;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("ValidationWarning")]
    [EnumClass]
    public class ValidationWarning : LocalizableName<ValidationWarning>{

        public static ValidationWarning Parse(string value) {
            switch(value) {
                case "SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED" : return SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED;
                case "TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST" : return TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        private readonly string __value;
        private readonly string __nameResId;

        private ValidationWarning(string __value) {
            this.__value = __value;
            __nameResId = "VALIDATIONWARNING_NAME_" + __value;
        }

        public static readonly ValidationWarning SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED = new ValidationWarning("SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED");
        public static readonly ValidationWarning TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST = new ValidationWarning("TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST");

        /// <summary>
        /// New array per call, listed in declaration order; a new warning must be added here and to
        /// Parse by hand.
        /// </summary>
        public static ValidationWarning[] VALUES { get { return new [] { SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED, TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST }; } }

        public string _Value {
            get { return __value; }
        }

        public override string NameResId {
          get { return __nameResId; }
        }

    }
}
