/*
 * Defines two validation warning kinds as singleton instances, each with its text value and a
 * resource key for its localized name. Parse maps the text back to the instances and VALUES lists
 * them.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип предупреждения
    /// </summary>
    [EnumClass]
    [DataClassAttribute("ValidationWarning")]
    public class ValidationWarning : LocalizableName<ValidationWarning>
    {

        /// <summary>
        /// Parse and VALUES list these constants by hand, so a new warning needs a matching case
        /// and array entry, or Parse throws for it.
        /// </summary>
        public static readonly ValidationWarning SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED = new ValidationWarning("SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED");
        public static readonly ValidationWarning TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST = new ValidationWarning("TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST");

        private readonly string __value;
        private readonly string __nameResId;

        private ValidationWarning(string __value)
        {
            this.__value = __value;
            // Example: SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED gets the key
            // VALIDATIONWARNING_NAME_SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED.
            this.__nameResId = "VALIDATIONWARNING_NAME_" + __value;
        }

        public static ValidationWarning Parse(string value)
        {
            // Exact, case-sensitive match; any other text or null throws ArgumentException.
            switch ((value))
            {
                case "SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED":
                    return SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED;
                case "TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST":
                    return TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }

        }

        public static ValidationWarning[] VALUES
        {
            get
            {
                // Builds a new array on each read, in declaration order.
                return new ValidationWarning[] {
                SUPPLIER_PRICE_DEVIATION_LIMIT_EXCEEDED,TREE_MENU_CHANGE_DOCUMENT_DATE_IS_IN_PAST,};
            }
        }

        /// <summary>
        /// Предупреждение
        /// </summary>
        public string _Value
        {
            // Parse(w._Value) returns w for both instances, so the value round-trips through text.
            get
            {
                return __value;
            }
        }
        public override string NameResId
        {
            get
            {
                return __nameResId;
            }
        }

    } // enum ValidationWarning
} // namespace Brarovo.Data
