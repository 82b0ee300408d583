extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Search;
using IxteMexApiV9::IxteMex.Api.Data.Search;

namespace IxteMex.Api.V9.Extensions {
	internal static class SearchTypeExtensions {
		/// <summary>
		/// Every search type other than StrictMatch, including any added later, becomes a contains
		/// search.
		/// </summary>
		public static SearchMode FromApi(this SearchType searchType) {
			return searchType == SearchType.StrictMatch ? SearchMode.StrictMatch : SearchMode.Contains;
		}
	}
}
