extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Search;
using IxteMexApiV9::IxteMex.Api.Data.Search;

namespace IxteMex.Api.V9.Extensions {
	internal static class SearchTypeExtensions {
		/// <summary>
		/// StrictMatch becomes the server's Equals search; every other search type, including any
		/// added later, becomes a prefix search.
		/// </summary>
		public static Brarovo.CashServer.Services.SearchMode FromApi(this SearchType searchType) {
			return searchType == SearchType.StrictMatch ? Brarovo.CashServer.Services.SearchMode.Equals : Brarovo.CashServer.Services.SearchMode.Prefix;
		}
	}
}
