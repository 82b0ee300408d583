/*
 * Implements a closed set of three constants as a class whose constructor is private, so no other
 * values can be created. Each constant keeps its name and a localization resource id built from
 * that name.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("MenuOrderType")]
    public class MenuOrderType : LocalizableName<MenuOrderType>
    {
        public static readonly MenuOrderType 
            CHANGED = new MenuOrderType("CHANGED"),
            ADDED = new MenuOrderType("ADDED"),
            DELETED = new MenuOrderType("DELETED");

        /// <summary>
        /// Exact, case-sensitive match on the constant's name: "ADDED" returns ADDED, while "added"
        /// or null reaches the throw.
        /// </summary>
        public static MenuOrderType Parse(String value)
        {
            switch (value)
            {
                case "CHANGED":
                    return CHANGED;
                case "ADDED":
                    return ADDED;
                case "DELETED":
                    return DELETED;
            }
            throw new ArgumentException("Undefined enum constant:" + value);
        }

        private readonly System.String __value;
        private readonly System.String __nameResId;

        MenuOrderType(System.String __value)
        {
            this.__value = __value;
            // For ADDED this yields "MENUORDERTYPE_NAME_ADDED".
            this.__nameResId = "MENUORDERTYPE_NAME_" + __value;
        }

        public static MenuOrderType[] VALUES
        {
            // Builds a new array on every read, so a caller that changes its array does not affect
            // other callers.
            get { return new MenuOrderType[] { CHANGED, ADDED, DELETED }; }
        }

        public override System.String NameResId { get { return __nameResId; } }

        public System.String _Value { get { return __value; } }
    }
}
