using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
	/// <summary>
	/// Основная информация о бонусах-скидках.
	/// </summary>
	public interface IBonusItemModel : IPaymentItemBaseModel
	{
		/// <summary>
		/// Бонус-скидка.
		/// </summary>
		BaseBonusItem Item { get; }
	}
}
