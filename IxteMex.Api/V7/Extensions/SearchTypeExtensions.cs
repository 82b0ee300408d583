extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Search;
using IxteMexApiV7::IxteMex.Api.Data.Search;
using SearchMode = Brarovo.CashServer.Services.SearchMode;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  internal static class SearchTypeExtensions
  {
    /// <summary>
    /// Only START maps to prefix matching; every other search type falls back to Equals.
    /// </summary>
    public static SearchMode FromApi(this SearchType searchType) { return searchType == SearchType.START ? SearchMode.Prefix : SearchMode.Equals; }
  }
}
