extern alias IxteMexApiV8;
using Brarovo.Data;
using System.Collections.Generic;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Extensions
{
	using Api = IxteMexApiV8::IxteMex.Api; // the contract's types, not the global V10 ones
	/// <summary>
	/// Расширения для <see cref="Api.Data.Assortment.FractionalProductAmountMode"/> API.
	/// </summary>
	/// <exclude/>
	internal static class RestaurantProductAmountModeExtensions
	{
		/// <summary>
		/// All three server modes are listed, and each maps to the API mode of the same meaning. A
		/// new server mode needs an entry here, or the lookup below throws KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<Brarovo.Data.FractionalProductAmountMode, Api.Data.Assortment.FractionalProductAmountMode> ServerToApiFractionalProductAmountMode = new Dictionary<Brarovo.Data.FractionalProductAmountMode, Api.Data.Assortment.FractionalProductAmountMode>
		{
			{ Brarovo.Data.FractionalProductAmountMode.ALLOWED, Api.Data.Assortment.FractionalProductAmountMode.Allowed },
			{ Brarovo.Data.FractionalProductAmountMode.DENIED, Api.Data.Assortment.FractionalProductAmountMode.Denied },
			{ Brarovo.Data.FractionalProductAmountMode.WEIGHT_ONLY, Api.Data.Assortment.FractionalProductAmountMode.WeightOnly },
		};

		/// <summary>
		/// Возвращает Api-представление способа работы с дробным количеством в заказе.
		/// </summary>
		/// <param name="amountMode">Способ работы с дробным количеством в заказе.</param>
		/// <returns>Api-представление способа работы с дробным количеством в заказе.</returns>
		public static Api.Data.Assortment.FractionalProductAmountMode ToApiFractionalProductAmountMode(this Brarovo.Data.FractionalProductAmountMode amountMode)
		{
			// The lookup throws rather than falling back to a default, so an unmapped mode never
			// silently allows or denies fractional amounts.
			return ServerToApiFractionalProductAmountMode[amountMode];
		}
	}
}
