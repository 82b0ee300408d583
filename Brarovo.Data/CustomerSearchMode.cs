/*
 * Two-valued closed set, ALL and IDENTITY, held as static instances that carry their raw string
 * value and a localization key.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CustomerSearchMode"), EnumClass]
    public class CustomerSearchMode : LocalizableName<CustomerSearchMode>
    {
        public static readonly CustomerSearchMode ALL = new CustomerSearchMode("ALL");
        public static readonly CustomerSearchMode IDENTITY = new CustomerSearchMode("IDENTITY");
        
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Forms the key from a fixed prefix, so IDENTITY gets "CUSTOMERSEARCHMODE_NAME_IDENTITY".
        /// </summary>
        private CustomerSearchMode(string __value)
        {
            this.__value = __value;
            this.__nameResId = "CUSTOMERSEARCHMODE_NAME_" + __value;
        }

        /// <summary>
        /// Any string other than the two exact names, including lowercase forms and null, throws
        /// ArgumentException; a match returns the shared instance.
        /// </summary>
        public static CustomerSearchMode Parse(string value)
        {
            switch (value)
            {
                case "ALL": return ALL;
                case "IDENTITY": return IDENTITY;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new two-element array on each call, in the order ALL, IDENTITY.
        /// </summary>
        public static CustomerSearchMode[] VALUES
        {
            get { return new[] { ALL, IDENTITY }; }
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
