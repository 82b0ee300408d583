/*
 * Defines a closed set of three print options as static singleton instances, each built by a
 * private constructor that stores its code string and derives a localization resource id from it.
 * Parse maps a code string back to the matching instance, and VALUES lists all three.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("RestaurantPrintOption")]
    [EnumClass]
    public class RestaurantPrintOption : LocalizableName<RestaurantPrintOption>
    {
        private readonly String __value;

        private readonly string __nameResId;

        private RestaurantPrintOption(String __value)
        {
            this.__value = __value;
            // The resource id is the fixed prefix plus the code; for example, "TAPE" gives
            // RESTAURANTPRINTOPTION_NAME_TAPE.
            __nameResId = "RESTAURANTPRINTOPTION_NAME_" + __value;
        }

        public static RestaurantPrintOption Parse(String value)
        {
            switch (value)
            {
                case "NONE":
                    return NONE;
                case "TAPE":
                    return TAPE;
                case "TAPE_AND_CR":
                    return TAPE_AND_CR;
            }
            // Matching is case-sensitive, and any other string, including null, reaches this
            // throw.
            throw new ArgumentException("Undefined enum constant:" + value);
        }

        /* GENERATED VALUES GO HERE DON'T MODIFY THIS SECTION */

        public static readonly RestaurantPrintOption NONE = new RestaurantPrintOption("NONE");

        public static readonly RestaurantPrintOption TAPE = new RestaurantPrintOption("TAPE");

        public static readonly RestaurantPrintOption TAPE_AND_CR = new RestaurantPrintOption("TAPE_AND_CR");

        /* ENUM STUFF */
        public static RestaurantPrintOption[] VALUES
        {
            // A new array is built on every read, so changing the returned array does not change
            // what later reads return.
            get { return new[] {NONE, TAPE, TAPE_AND_CR}; }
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
