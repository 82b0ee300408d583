extern alias IxteMexApiV6;
using SearchMode = Brarovo.CashServer.Services.SearchMode;
using ApiSearchType = IxteMexApiV6::IxteMex.Api.Data.Search.SearchType;

namespace IxteMex.Api.V6.Extensions
{
    internal static class SearchTypeExtensions
    {
        /// <summary>
        /// As V7's: only the matching search type (V6's Contains, the fuzzy one) maps to prefix
        /// matching; every other search type falls back to Equals.
        /// </summary>
        public static SearchMode FromApi(this ApiSearchType searchType)
        {
            return searchType == ApiSearchType.Contains ? SearchMode.Prefix : SearchMode.Equals;
        }
    }
}
