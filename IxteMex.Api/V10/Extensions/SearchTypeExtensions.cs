using ApiSearchType = IxteMex.Api.Data.Search.SearchType;
using CashServerSearchMode = Brarovo.CashServer.Services.SearchMode;

namespace IxteMex.Api.V10.Extensions
{
    internal static class SearchTypeExtensions
    {
        /// <summary>
        /// Any search type other than the prefix mode, including ones added later, falls back to
        /// Equals.
        /// </summary>
        public static CashServerSearchMode FromApi(this ApiSearchType searchType)
        {
            switch (searchType)
            {
                case ApiSearchType.ByStartsWithAnyTokenInAnyOrder:
                    return CashServerSearchMode.Prefix;

                case ApiSearchType.ByExactWords:
                    return CashServerSearchMode.Equals;

                default:
                    return CashServerSearchMode.Equals;
            }
        }
    }
}
