/*
 * Defines a closed set of four search modes (product, group, category and whole menu) as singleton
 * instances of a string-backed enumeration class. Each keeps its code and a resource key for its
 * localized name. Parse returns the shared instance for a code, and VALUES lists all four.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Тип поиска
    /// </summary>
    [DataClass("SearchType")]
    [EnumClass]
    public class SearchType : LocalizableName<SearchType>
    {
        public static readonly SearchType PRODUCT = new SearchType("PRODUCT");
        public static readonly SearchType GROUP = new SearchType("GROUP");
        public static readonly SearchType CATEGORY = new SearchType("CATEGORY");
        public static readonly SearchType ALL_MENU = new SearchType("ALL_MENU");
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The constructor is private. For example, "ALL_MENU" gives the key
        /// "SEARCHTYPE_NAME_ALL_MENU".
        /// </summary>
        private SearchType(string __value)
        {
            this.__value = __value;
            __nameResId = "SEARCHTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Codes must match exactly; anything else, null included, throws ArgumentException.
        /// </summary>
        public static SearchType Parse(string value)
        {
            switch (value)
            {
                case "PRODUCT":
                    return PRODUCT;
                case "GROUP":
                    return GROUP;
                case "CATEGORY":
                    return CATEGORY;
                case "ALL_MENU":
                    return ALL_MENU;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Each read allocates a fresh four-element array.
        /// </summary>
        public static SearchType[] VALUES
        {
            get { return new[] { PRODUCT, GROUP, CATEGORY, ALL_MENU }; }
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
