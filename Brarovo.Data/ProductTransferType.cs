/*
 * An enum-like class with two values, ADVANCE and CREDITPAY, built on LocalizableName so that each
 * value carries a resource id for its display name. The private constructor fixes the set of
 * values. Parse and VALUES convert between the values and their name strings.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип перемещения товара (Выдача под логистику)
    /// </summary>
    [EnumClass]
    [DataClass("ProductTransferType")]
    public class ProductTransferType : LocalizableName<ProductTransferType>
    {
        public static readonly ProductTransferType ADVANCE = new ProductTransferType("ADVANCE");
        public static readonly ProductTransferType CREDITPAY = new ProductTransferType("CREDITPAY");

        /// <summary>
        /// Uses an exact, case-sensitive match. Any other string, null included, falls to the
        /// default branch and throws ArgumentException.
        /// </summary>
        public static ProductTransferType Parse(string value)
        {
            switch(value)
            {
                case "ADVANCE":
                    return ADVANCE;
                case "CREDITPAY":
                    return CREDITPAY;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new two-element array on each read, so changing it does not affect other
        /// callers.
        /// </summary>
        public static ProductTransferType[] VALUES
        {
            get
            {
                return new ProductTransferType[] { ADVANCE, CREDITPAY};
            }
        }

        private readonly String __value;

        public string _Value
        {
            get { return __value; }
        }

        private readonly String __nameResId;

        public override String NameResId
        {
            get { return __nameResId; }
        }

        /// <summary>
        /// Derives the resource id from the value: for example, "ADVANCE" gives
        /// "PRODUCTTRANSFERTYPE_NAME_ADVANCE".
        /// </summary>
        private ProductTransferType(String __value) 
        {
            this.__value = __value;
            this.__nameResId = "PRODUCTTRANSFERTYPE_NAME_" + __value;
        }
    }
}
