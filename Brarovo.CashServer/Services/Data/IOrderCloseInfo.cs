using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Информация о закрытии заказа.
	/// </summary>
	public interface IOrderCloseInfo {
		/// <summary>
		/// Кассир.
		/// </summary>
		IUser Cashier { get; }

		/// <summary>
		/// Сумма сдачи.
		/// </summary>
		decimal ChangeSum { get; }

		/// <summary>
		/// Списание.
		/// </summary>
		bool IsWriteoff { get; }

		/// <summary>
		/// Время закрытия.
		/// </summary>
		DateTime CloseTime { get; }

		/// <summary>
		/// Тип оплаты для списания.
		/// </summary>
		IPaymentType WriteoffType { get; }

		/// <summary>
		/// Позиция оплаты для списания.
		/// </summary>
		IPaymentItem WriteoffItem { get; }

		/// <summary>
		/// Система налогообложения
		/// </summary>
		TaxationSystem TaxationSystem { get; }

		/// <summary>
		/// Получить список транзакций.
		/// </summary>
		System.Collections.Generic.List<IOrderPaymentTransaction> GetPaymentTransactions(Guid orderId);
	}
}
