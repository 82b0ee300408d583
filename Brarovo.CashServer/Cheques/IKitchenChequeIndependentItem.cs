using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IKitchenChequeProduct = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IKitchenChequeProduct;

namespace Brarovo.CashServer.Cheques {
	/// <summary>
	/// Результат распечатки блюда, которое может быть напечатано
	/// независимо от других блюд.
	/// </summary>
	internal interface IKitchenChequeIndependentItem : IKitchenChequeProduct {
		/// <summary>
		/// Перечисляет базовые элементы <see cref="IDishOrderEntry"/>, 
		/// из которых состоит значение.
		/// </summary>
		IEnumerable<IDishOrderEntry> BaseOrderEntry { get; }

		/// <summary>
		/// Обновляет принтуемый элемент базовым заказом, а также
		/// добавляет дополнительные строки к печати.
		/// </summary>
		/// <param name="chequeCookingPlace">Цех, для которого печатается лог печати.</param>
		/// <param name="printBarCode">Состояние чек-бокса - напечатать штрихкод скидочной карты.</param>
		void Update(IRestaurantSection chequeCookingPlace, bool printBarCode);
	}
}
