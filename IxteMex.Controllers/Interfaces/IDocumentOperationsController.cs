using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Contract for creating stock documents, either from scratch or from the shelf manager window.
	/// </summary>
	public interface IDocumentOperationsController
	{
		/// <summary>
		/// Попытаться создать документ
		/// </summary>
		void TryCreateNewDocument();

		/// <summary>
		/// Создание документа по запросу из окна "Витрины".
		/// </summary>
		/// <param name="product">Товар, на основе которого создается документ.</param>
		/// <param name="amount">Количество выбранного товара.</param>
		void TryCreateNewDocumentFromShelfManager(IProduct product, decimal amount);
	}
}
