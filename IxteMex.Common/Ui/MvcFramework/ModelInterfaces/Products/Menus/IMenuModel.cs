using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
	/// <summary>
	/// Модель категории
	/// </summary>
	public interface IMenuModel : IBaseMenuModel
    {
		/// <summary>
		/// Модель динамического региона
		/// </summary>
		IDynamicRegionModel DynamicRegion { get; }

		/// <summary>
		/// Модель быстрого меню
		/// </summary>
		IFastMenuModel FastMenu { get; }

		/// <summary>
		/// Модель быстрой оплаты
		/// </summary>
		IQuickPaymentModel QuickPayment { get; }
	}
}
