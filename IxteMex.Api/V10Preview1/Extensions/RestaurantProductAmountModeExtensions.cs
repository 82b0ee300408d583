/*
 * Maps the server's fractional product amount mode onto the V10Preview1 assortment enum, whose
 * members have the same names. The mapping uses a fixed three-entry table built once in the static
 * constructor and read by the single extension method.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static partial class RestaurantProductAmountModeExtensions
    {
        private static readonly Dictionary<Brarovo.Data.FractionalProductAmountMode, FractionalProductAmountMode> ServerToApiFractionalProductAmountMode;

        static RestaurantProductAmountModeExtensions()
        {
            ServerToApiFractionalProductAmountMode = new Dictionary<Brarovo.Data.FractionalProductAmountMode, FractionalProductAmountMode>
            {
                { Brarovo.Data.FractionalProductAmountMode.ALLOWED,       FractionalProductAmountMode.ALLOWED },
                { Brarovo.Data.FractionalProductAmountMode.DENIED,        FractionalProductAmountMode.DENIED },
                { Brarovo.Data.FractionalProductAmountMode.WEIGHT_ONLY, FractionalProductAmountMode.WEIGHT_ONLY },
            };
        }

        public static FractionalProductAmountMode ToApiFractionalProductAmountMode(this Brarovo.Data.FractionalProductAmountMode amountMode)
        {
            // Values other than ALLOWED, DENIED and WEIGHT_ONLY throw KeyNotFoundException. The
            // table pairs members by name, so the conversion does not depend on the two enums
            // sharing underlying numbers.
            return ServerToApiFractionalProductAmountMode[amountMode];
        }
    }
}
