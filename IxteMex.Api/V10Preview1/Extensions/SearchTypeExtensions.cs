extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// This class maps search types from the API onto cash-server search modes.
	/// </summary>
	internal static class SearchTypeExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="IxteMexApiV10Preview1::IxteMex.Api.Data.Search.SearchType"/> в <see cref="Brarovo.CashServer.Services.Search.SearchMode"/>.
		/// </summary>
		/// <param name="searchType">Тип поиска в <see cref="IxteMexApiV10Preview1::IxteMex.Api.Data.Search.SearchType"/>.</param>
		/// <returns>Тип поиска в формате <see cref="Brarovo.CashServer.Services.Search.SearchMode"/>.</returns>
		public static SearchMode FromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.Search.SearchType searchType)
		{
			// Only PartialMatch is matched explicitly. Every other value, including ones added
			// later or not defined in the enum, falls back to Equals.
			switch (searchType)
			{
				case IxteMexApiV10Preview1::IxteMex.Api.Data.Search.SearchType.PartialMatch:
					return SearchMode.Prefix;
				default:
					return SearchMode.Equals;
			}
		}

		// The search field flags are the low bits of the cash server's, so each maps bit for bit (as V10's SearchFieldsExtensions).
		public static SearchCustomerFields FromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.Search.ClientFields fields) => (SearchCustomerFields)(int)fields;

		public static SearchStreetFields FromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.Search.StreetFields fields) => (SearchStreetFields)(int)fields;
	}
}
