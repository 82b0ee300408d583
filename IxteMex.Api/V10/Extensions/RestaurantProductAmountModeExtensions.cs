/*
 * Maps the server's fractional product amount mode to the API enum of the same name through a
 * table built once on first use: ALLOWED gives 0, DENIED gives 1 and WEIGHT_ONLY gives 2.
 */
using System.Collections.Generic;
using Res = Brarovo.Data;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V10.Extensions {
	using Api = IxteMex.Api.Data.Assortment;
	// ReSharper disable once InconsistentNaming
	internal static class RestaurantProductAmountModeExtensions {
		private static readonly Dictionary<Res.FractionalProductAmountMode, Api.FractionalProductAmountMode> ServerToApiFractionalProductAmountMode = new Dictionary<Res.FractionalProductAmountMode, Api.FractionalProductAmountMode> {
			{ Res.FractionalProductAmountMode.ALLOWED, 0 },
			{ Res.FractionalProductAmountMode.DENIED, (Api.FractionalProductAmountMode)1 },
			{ Res.FractionalProductAmountMode.WEIGHT_ONLY, (Api.FractionalProductAmountMode)2 },
		};

		public static Api.FractionalProductAmountMode ToApiFractionalProductAmountMode(this Res.FractionalProductAmountMode amountMode) {
			// Any mode not in the table throws KeyNotFoundException instead of falling back to a
			// default.
			return ServerToApiFractionalProductAmountMode[amountMode];
		}
	}
}
