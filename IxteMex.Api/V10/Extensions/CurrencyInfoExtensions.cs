using Brarovo.CashServer.Services.Data;
using CurrencyInfoApi = IxteMex.Api.Data.Payments.CurrencyInfo;
using ProjectorExtensions = IxteMex.Api.V10.Data.Projector;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы с информацию о валюте
	/// </summary>
	internal static class CurrencyInfoExtensions
	{
		/// <summary>
		/// Конвертация в апи-данные информацию о валюте
		/// </summary>
		public static CurrencyInfoApi ConvertToApi(this CurrencyInfo info)
		{
			// The projector is created on every call, even when info is null and the result is
			// null.
			var projectorExtensions = new ProjectorExtensions();
			return info == null ? null : new CurrencyInfoApi(info.Rate, info.Sum, projectorExtensions.CreateFrom(info.Currency));
		}
	}
}
