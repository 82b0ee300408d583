/*
 * Maps the API search type to the cash server search mode. Online becomes Online, and every other
 * value, including any added to the enum later, falls back to Offline rather than throwing.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Data.Search;
using SearchMode = Brarovo.CashServer.Services.SearchMode;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Extension methods for API->Data SearchType conversion
    /// </summary>
    static class SearchTypeExtensions
    {
        public static SearchMode FromApi(this SearchType searchType)
        {
            switch (searchType)
            {
                case SearchType.Online:
                    return SearchMode.Online;
                default:
                    return SearchMode.Offline;
            }
        }
    }
}
