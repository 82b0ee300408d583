using Brarovo.CashServer.Services.Search;

namespace IxteMex.Api.V10Preview1.Extensions
{
	/// <summary>
	/// This class maps search types from the API onto cash-server search modes.
	/// </summary>
	internal static class SearchTypeExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="IxteMex.Api.Data.Search.SearchType"/> в <see cref="Brarovo.CashServer.Services.Search.SearchMode"/>.
		/// </summary>
		/// <param name="searchType">Тип поиска в <see cref="IxteMex.Api.Data.Search.SearchType"/>.</param>
		/// <returns>Тип поиска в формате <see cref="Brarovo.CashServer.Services.Search.SearchMode"/>.</returns>
		public static SearchMode FromApi(this IxteMex.Api.Data.Search.SearchType searchType)
		{
			// Only PartialMatch is matched explicitly. Every other value, including ones added
			// later or not defined in the enum, falls back to ExactMatch.
			switch (searchType)
			{
				case IxteMex.Api.Data.Search.SearchType.PartialMatch:
					return SearchMode.PartialMatch;
				default:
					return SearchMode.ExactMatch;
			}
		}
	}
}
