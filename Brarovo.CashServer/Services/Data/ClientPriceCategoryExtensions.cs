using Brarovo.Data;


namespace Brarovo.CashServer.Services.Data
{
	/// <remarks>
	/// Методы расширения должны быть в отдельных классах согласно <a href="http://msdn.microsoft.com/en-us/library/bb383977.aspx">рекомендации</a>
	/// </remarks>
	public static class ClientPriceCategoryExtensions
	{
		/// <summary>
		/// Возвращает категорию, если она существует и не удалена, или null в противном случае
		/// </summary>
		public static IClientPriceCategory NotDeleted(this IClientPriceCategory priceCategory)
		{
			// Returns null both when the category is missing and when it has been marked deleted.
			return (priceCategory != null && !priceCategory.Deleted) ? priceCategory : null;
		}
	}
}
