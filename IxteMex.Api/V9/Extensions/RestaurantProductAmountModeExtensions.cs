/*
 * Maps the cash server's fractional product amount mode onto the API enum of the same name, which
 * sits in the assembly reached through the IxteMexApiV9 alias. The alias keeps the two identically
 * named types apart.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;

using Brarovo.Data;


namespace IxteMex.Api.V9.Extensions
{
    internal static partial class RestaurantProductAmountModeExtensions
    {
        /// <summary>
        /// Keys are the Brarovo.Data enum and values are the aliased API enum. Each of the three
        /// modes maps to the member with the same name.
        /// </summary>
        private static readonly IDictionary<FractionalProductAmountMode, IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode> ServerToApiFractionalProductAmountMode;

        static RestaurantProductAmountModeExtensions()
        {
            ServerToApiFractionalProductAmountMode = new Dictionary<FractionalProductAmountMode, IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode>
            {
                {FractionalProductAmountMode.ALLOWED, IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode.ALLOWED},
                {FractionalProductAmountMode.DENIED, IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode.DENIED},
                {FractionalProductAmountMode.WEIGHT_ONLY, IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode.WEIGHT_ONLY}
            };
        }
        /// <summary>
        /// A mode without an entry makes the indexer throw KeyNotFoundException. For example,
        /// WEIGHT_ONLY returns the API's WEIGHT_ONLY.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Assortment.FractionalProductAmountMode ToApiFractionalProductAmountMode(this FractionalProductAmountMode amountMode)
            => ServerToApiFractionalProductAmountMode[amountMode];
    }
}
