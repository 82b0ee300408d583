using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель поиска закрытых заказов</summary>
	public interface IPastOrdersModel
	{
		/// <summary>
		/// Closed orders found by the search.
		/// </summary>
		IReadOnlyList<IClosedOrderBaseModel> Items { get; }

		/// <summary>Итоговая сумма по поиску</summary>
		string SearchResultSummary { get; }

		/// <summary>Номер искомого заказа</summary>
		int SearchNumber { get; }

		/// <summary>Режим выделения</summary>
		bool SelectionMode { get; }

		/// <summary>
		/// Closed order the user picked from Items.
		/// </summary>
		IClosedOrderBaseModel SelectedItem { get; set; }
	}
}
