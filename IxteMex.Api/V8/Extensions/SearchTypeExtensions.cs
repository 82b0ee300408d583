extern alias IxteMexApiV8;
using IxteMexApiV8::IxteMex.Api.Data.Search;
using Brarovo.CashServer.Services.Search;
using SearchMode = Brarovo.CashServer.Services.SearchMode;

namespace IxteMex.Api.V8.Extensions {
    internal static class SearchTypeExtensions {
        public static SearchMode FromApi( this SearchType searchType ) {
            // Any type other than Prefix, including values added later, becomes Equals (as V10 maps it).
            return searchType == SearchType.Prefix ? SearchMode.Prefix : SearchMode.Equals;
        }
    }
}
