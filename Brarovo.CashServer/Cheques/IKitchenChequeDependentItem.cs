using Brarovo.CashServer.Services.Data;
using IKitchenChequeModifier = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IKitchenChequeModifier;

namespace Brarovo.CashServer.Cheques {
	/// <summary>
	/// Результат распечатки блюда, которое не может быть напечатано
	/// независимо от других блюд.
	/// </summary>
	internal interface IKitchenChequeDependentItem : IKitchenChequeModifier {
		/// <summary>
		/// Обновляет принтуемый элемент базовым заказом, а также
		/// добавляет дополнительные строки к печати.
		/// </summary>
		/// <param name="chequeCookingPlace">Цех, для которого печатается лог печати.</param>
		void Update(IRestaurantSection chequeCookingPlace);
	}
}
