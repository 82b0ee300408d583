using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a product group: an ordinary group, a group of modifiers, or a group of the
    /// interface (menu) only. Enum-like class: instances exist only as the static fields below and
    /// compare by reference.
    /// </summary>
    [DataClass("ProductGroupType"), EnumClass]
    public class ProductGroupType : LocalizableName<ProductGroupType>
    {
        private readonly string __value;
        private readonly string __nameResId;

        private ProductGroupType(string __value)
        {
            this.__value = __value;
            __nameResId = "PRODUCTGROUPTYPE_NAME_" + __value;
        }

        public string _Value { get { return __value; } }

        public override string NameResId { get { return __nameResId; } }

        public static readonly ProductGroupType GENERIC = new ProductGroupType("GENERIC");
        public static readonly ProductGroupType MODIFIER = new ProductGroupType("MODIFIER");
        public static readonly ProductGroupType INTERFACE_GROUP = new ProductGroupType("INTERFACE_GROUP");

        /// <summary>
        /// Any other string, null included, throws ArgumentException; the match is case-sensitive.
        /// </summary>
        public static ProductGroupType Parse(string value)
        {
            switch (value)
            {
                case "GENERIC":
                    return GENERIC;
                case "MODIFIER":
                    return MODIFIER;
                case "INTERFACE_GROUP":
                    return INTERFACE_GROUP;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on every call, in declaration order.
        /// </summary>
        public static ProductGroupType[] VALUES
        {
            get
            {
                return new[]
                {
                    GENERIC,
                    MODIFIER,
                    INTERFACE_GROUP
                };
            }
        }
    }
}
