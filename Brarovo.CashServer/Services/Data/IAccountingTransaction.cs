using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Бухгалтерская проводка
	/// </summary>
	public interface IAccountingTransaction : IFrontDataTransaction
	{
		/// <summary>
		/// Сумма проводки
		/// </summary>
		decimal Sum { get; set; }

		/// <summary>
		/// Тип проводки
		/// </summary>
		TransactionType Type { get; }

		/// <summary>
		/// Является ли данная транзакция фискальной
		/// </summary>
		bool? NullableIsFiscal { get; }
	}
}
