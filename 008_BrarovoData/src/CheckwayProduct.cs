/*
 * Defines a closed set of two product constants, PRINT1000 and PRINT3000. Each constant holds its
 * string value and a name resource id made by prefixing that value. Parse maps an exact string to
 * its constant and throws ArgumentException for anything else. The OrDefault helpers fall back to
 * PRINT1000 when a string is unknown, or when an object is null or not a CheckwayProduct.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CheckwayProduct"), EnumClass]
    public class CheckwayProduct : LocalizableName<CheckwayProduct>
    {
        public static readonly CheckwayProduct PRINT1000 = new CheckwayProduct("PRINT1000");
        public static readonly CheckwayProduct PRINT3000 = new CheckwayProduct("PRINT3000");

        #region -- standard functionality --

        private readonly string __value;
        private readonly string __nameResId;

        private CheckwayProduct(string value)
        {
            __value = value;
            // For example, PRINT3000 gets the resource id CHECKWAYPRODUCT_NAME_PRINT3000.
            __nameResId = "CHECKWAYPRODUCT_NAME_" + value;
        }

        public string _Value => __value;

        public override string NameResId => __nameResId;

        public static CheckwayProduct Parse(string value)
        {
            // Matching is exact and case-sensitive, so "print1000" and a null string both reach
            // the default branch and throw.
            switch (value)
            {
                case "PRINT1000": return PRINT1000;
                case "PRINT3000": return PRINT3000;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array is built on every read, so a caller that changes its copy does not affect
        /// other callers.
        /// </summary>
        public static CheckwayProduct[] VALUES => new[] { PRINT1000, PRINT3000 };

        public static CheckwayProduct ParseOrDefault(string value)
        {
            try
            {
                return Parse(value);
            }
            catch (ArgumentException)
            {
                // Only ArgumentException is caught, which is what Parse throws for unknown input;
                // for example, ParseOrDefault("X") returns PRINT1000.
                return PRINT1000;
            }
        }

        public static string GetValueOrDefault(object value)
        {
            var checkwayProduct = value as CheckwayProduct;
            return checkwayProduct == null ? PRINT1000._Value : checkwayProduct._Value;
        }

        public static string GetValueOrDefault(CheckwayProduct checkwayProduct)
        {
            return checkwayProduct == null ? PRINT1000._Value : checkwayProduct._Value;
        }

        public static string GetValueOrDefault(string value)
        {
            return ParseOrDefault(value)._Value;
        }

        #endregion
    }
}
