using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment
{
	/// <summary>
	/// Модель Быстрой оплаты
	/// </summary>
	public interface IQuickPaymentModel : IDisposable
	{
		/// <summary>
		/// Кнопки
		/// </summary>
		IReadOnlyCollection<IQuickPaymentButtonModel> Buttons { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если можно провести платеж
		/// </summary>
		bool CanPay { get; }

		/// <summary>
		/// Количество столбцов
		/// </summary>
		int Columns { get; }
	}
}
