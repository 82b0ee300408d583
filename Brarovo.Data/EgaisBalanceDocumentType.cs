/*
 * Defines the two balance-report types, STORE and SHOP, as shared static instances. Their string
 * value round-trips through _Value and Parse, and a resource id for localized names is derived
 * from that value.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип отчета об остатках
    /// </summary>
    [DataClass("EgaisBalanceDocumentType")]
    [EnumClass]
    public class EgaisBalanceDocumentType : LocalizableName<EgaisBalanceDocumentType>
    {
        /// <summary>
        /// Отчет по складу
        /// </summary>
        public static readonly EgaisBalanceDocumentType STORE = new EgaisBalanceDocumentType("STORE");

        /// <summary>
        /// Отчет по залу
        /// </summary>
        public static readonly EgaisBalanceDocumentType SHOP = new EgaisBalanceDocumentType("SHOP");

        private readonly String __value;
        private readonly String __nameResId;

        /// <summary>
        /// Private, so STORE and SHOP are the only instances; STORE gets the resource id
        /// EGAISBALANCEDOCUMENTTYPE_NAME_STORE.
        /// </summary>
        private EgaisBalanceDocumentType(String __value)
        {
            this.__value = __value;
            this.__nameResId = "EGAISBALANCEDOCUMENTTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Exact, case-sensitive match; "store", null or any other string throws ArgumentException.
        /// </summary>
        public static EgaisBalanceDocumentType Parse(String value)
        {
            switch (value)
            {
                case "STORE":
                    return STORE;
                case "SHOP":
                    return SHOP;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a fresh two-element array in declaration order on each read.
        /// </summary>
        public static EgaisBalanceDocumentType[] VALUES
        {
            get
            {
                return new EgaisBalanceDocumentType[] { STORE, SHOP };
            }
        }

        public String _Value { get { return __value; } }

        public override String NameResId { get { return __nameResId; } }
    }
}
