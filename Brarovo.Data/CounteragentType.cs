/*
 * Defines a closed set of six counteragent types as singleton instances. Each has a string value,
 * a resource id built from that value, and a second resource id passed in explicitly. Parse maps a
 * stored value back to its instance, and VALUES lists all six in declaration order.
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
    /// Тип контрагента
    /// </summary>
    [DataClass("CounteragentType")]
    [EnumClass]
    public partial class CounteragentType : LocalizableName<CounteragentType> {

        partial void InitEnums();

        /// <summary>
        /// Every declaration passes a fake id equal to the one the constructor builds.
        /// FakeNameResId and NameResId therefore return the same text for each of the six values.
        /// </summary>
        public static readonly CounteragentType NONE = new CounteragentType("NONE", "COUNTERAGENTTYPE_NAME_NONE");

        public static readonly CounteragentType COUNTERAGENT = new CounteragentType("COUNTERAGENT", "COUNTERAGENTTYPE_NAME_COUNTERAGENT");

        public static readonly CounteragentType EMPLOYEE = new CounteragentType("EMPLOYEE", "COUNTERAGENTTYPE_NAME_EMPLOYEE");

        public static readonly CounteragentType SUPPLIER = new CounteragentType("SUPPLIER", "COUNTERAGENTTYPE_NAME_SUPPLIER");

        public static readonly CounteragentType CLIENT = new CounteragentType("CLIENT", "COUNTERAGENTTYPE_NAME_CLIENT");

        public static readonly CounteragentType INTERNAL_SUPPLIER = new CounteragentType("INTERNAL_SUPPLIER", "COUNTERAGENTTYPE_NAME_INTERNAL_SUPPLIER");

    
        private readonly String fakeNameResId;

    
        private readonly String __value;

    
        private readonly String __nameResId;

    
        /// <summary>
        /// The constructor is private, so the six fields here are the only instances. InitEnums
        /// runs during static initialization, while the fields declared after the current one are
        /// still null.
        /// </summary>
        private CounteragentType(String __value, String fakeNameResId) {
            this.__value = __value;
            // Built from the value, e.g. INTERNAL_SUPPLIER gives
            // COUNTERAGENTTYPE_NAME_INTERNAL_SUPPLIER. The fakeNameResId argument has no effect on
            // it.
            this.__nameResId = "COUNTERAGENTTYPE_NAME_" + __value;
            this.fakeNameResId = fakeNameResId;
            this.InitEnums();
        }

    
        public static CounteragentType Parse(String value) {
            // The match is exact and case-sensitive, so "supplier" is not accepted. Null and
            // unknown strings throw ArgumentException with the value appended to the message.
            switch (value) {
                case "NONE":
                    return NONE;
                case "COUNTERAGENT":
                    return COUNTERAGENT;
                case "EMPLOYEE":
                    return EMPLOYEE;
                case "SUPPLIER":
                    return SUPPLIER;
                case "CLIENT":
                    return CLIENT;
                case "INTERNAL_SUPPLIER":
                    return INTERNAL_SUPPLIER;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

    
        public static CounteragentType[] VALUES{
            get {
                // Order follows the field declarations, with NONE first. A new array is returned
                // on each call.
                return new CounteragentType[]{NONE,COUNTERAGENT,EMPLOYEE,SUPPLIER,CLIENT,INTERNAL_SUPPLIER};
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

    
        /// <summary>
        /// Returns whatever the declaration passed in, with no derivation from _Value.
        /// </summary>
        public String FakeNameResId{
            get {
                return fakeNameResId;
            }
        }
    }
}
