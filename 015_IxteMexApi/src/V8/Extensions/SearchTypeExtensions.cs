extern alias IxteMexApiV8;
using IxteMexApiV8::IxteMex.Api.Data.Search;
using Brarovo.CashServer.Services.Search;

namespace IxteMex.Api.V8.Extensions {
    internal static class SearchTypeExtensions {
        public static SearchMode FromApi( this SearchType searchType ) {
            // Any type other than Prefix, including values added later, becomes Postfix.
            return searchType == SearchType.Prefix ? SearchMode.Prefix : SearchMode.Postfix;
        }
    }
}
