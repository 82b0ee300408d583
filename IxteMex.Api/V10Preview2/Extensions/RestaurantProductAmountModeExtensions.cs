extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;

using RestaurantProductFractionalAmountMode = Brarovo.Data.FractionalProductAmountMode;
using ApiFractionalAmountMode = IxteMexApiV10::IxteMex.Api.Data.Assortment.FractionalProductAmountMode;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Расширение преобразования типов для работы с <see cref="RestaurantProductFractionalAmountMode"/>.
	/// </summary>
	internal static class RestaurantProductAmountModeExtensions
	{
		/// <summary>
		/// Словарь соответствий серверных и API режимов дробных значений количества товара.
		/// </summary>
		private static readonly IReadOnlyDictionary<RestaurantProductFractionalAmountMode, ApiFractionalAmountMode> ServerToApiFractionalProductAmountMode =
			new Dictionary<RestaurantProductFractionalAmountMode, ApiFractionalAmountMode>
			{
				{ RestaurantProductFractionalAmountMode.ALLOWED, ApiFractionalAmountMode.Allowed },
				{ RestaurantProductFractionalAmountMode.DENIED, ApiFractionalAmountMode.Denied },
				{ RestaurantProductFractionalAmountMode.WEIGHT_ONLY, ApiFractionalAmountMode.WeightOnly }
			};

		/// <summary>
		/// Конвертация из <see cref="RestaurantProductFractionalAmountMode"/> в <see cref="ApiFractionalAmountMode"/>.
		/// </summary>
		/// <param name="amountMode">Серверный режим дробных значений количества товара.</param>
		/// <returns>Режим дробных значений количества товара в том виде, в котором он должен отдаваться в Api.</returns>
		public static ApiFractionalAmountMode ToApiFractionalProductAmountMode(
			this RestaurantProductFractionalAmountMode amountMode) => ServerToApiFractionalProductAmountMode[amountMode];
	}
}
