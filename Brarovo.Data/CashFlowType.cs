/*
 * Defines a closed set of three cash-flow types as singleton instances, each with a string value
 * and a localization resource id. Parse turns a stored string back into the matching instance.
 */
using System;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Тип движения средств.
    /// </summary>
    [DataClass("CashFlowType")]
    [EnumClass]
    public partial class CashFlowType : LocalizableName<CashFlowType> {

        partial void InitEnums();

        /// <summary>
        /// Static fields are created in declaration order. While OPERATIONAL is being built,
        /// INVESTMENT and FINANCE are still null, so InitEnums must not rely on them.
        /// </summary>
        public static readonly CashFlowType OPERATIONAL = new CashFlowType("OPERATIONAL");

        public static readonly CashFlowType INVESTMENT = new CashFlowType("INVESTMENT");

        public static readonly CashFlowType FINANCE = new CashFlowType("FINANCE");

    
        private readonly String __value;

    
        private readonly String __nameResId;

    
        /// <summary>
        /// The constructor is private, so the three static fields are the only instances, and Parse
        /// returns those same objects.
        /// </summary>
        private CashFlowType(String __value) {
            this.__value = __value;
            // The resource id is the prefix plus the value; for example, FINANCE gives
            // CASHFLOWTYPE_NAME_FINANCE.
            this.__nameResId = "CASHFLOWTYPE_NAME_" + __value;
            this.InitEnums();
        }

    
        public static CashFlowType Parse(String value) {
            // The match is exact and case-sensitive. Null, or any string not listed, falls to
            // default and throws ArgumentException.
            switch (value) {
                case "OPERATIONAL":
                    return OPERATIONAL;
                case "INVESTMENT":
                    return INVESTMENT;
                case "FINANCE":
                    return FINANCE;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

    
        public static CashFlowType[] VALUES{
            get {
                // Builds a new array on each read, so changing the returned array does not affect
                // other callers.
                return new CashFlowType[]{OPERATIONAL,INVESTMENT,FINANCE};
            }
        }

    
        public String _Value{
            get {
                return __value;
            }
        }

    
        public override String NameResId{
            get {
                return __nameResId;
            }
        }
    }
}
