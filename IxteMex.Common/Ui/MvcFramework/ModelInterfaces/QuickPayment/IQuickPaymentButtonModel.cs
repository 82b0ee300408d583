using Brarovo.CashServer.Services.Data;
using System.Windows.Media;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment
{
	/// <summary>
	/// Модель кнопки Быстрой оплаты
	/// </summary>
	public interface IQuickPaymentButtonModel
	{
		/// <summary>
		/// Цвет шрифта
		/// </summary>
		Brush Foreground { get; }

		/// <summary>
		/// Цвет фона
		/// </summary>
		Brush Background { get; }

		/// <summary>
		/// Текст на кнопке
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Сумма платежа
		/// </summary>
		string Sum { get; }

		/// <summary>
		/// Заданная сумма платежа, для обработчика
		/// </summary>
		decimal? DefinedSum { get; }

		/// <summary>
		/// Тип оплаты
		/// </summary>
		IPaymentType PaymentType { get; }
	}
}
