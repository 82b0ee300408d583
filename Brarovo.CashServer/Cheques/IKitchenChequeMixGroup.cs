using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace Brarovo.CashServer.Cheques {
	/// <summary>
	/// Результат печати значения микс-группы в разрядке по цехам.
	/// </summary>
	internal interface IKitchenChequeMixGroup : IKitchenChequeItem {
		/// <summary>
		/// Перечисляет базовые элементы <see cref="IDishOrderEntry"/>, 
		/// из которых состоит значение.
		/// </summary>
		IEnumerable<IDishOrderEntry> BaseOrderEntries { get; }

		/// <summary>
		/// Цех, для которого печатается значение.
		/// </summary>
		IRestaurantSection CookingPlace { get; }

		/// <summary>
		/// Обновляет принтуемый элемент базовым заказом, а также
		/// добавляет дополнительные строки к печати.
		/// </summary>
		/// <param name="chequeCookingPlace">Цех, для которого печатается лог печати.</param>
		/// <param name="printBarCode">Состояние чек-бокса - напечатать штрихкод скидочной карты.</param>
		void Update(IRestaurantSection chequeCookingPlace, bool printBarCode);
	}
}
