using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

	/// <summary>
	/// Базовый класс для некоторых видов оплат.
	/// </summary>
	[DataClass("SimplePaymentItem")]
	public abstract class SimplePaymentItem : PaymentItem
	{

		/// <summary>
		/// Конструктор для RPC
		/// </summary>
		protected SimplePaymentItem() // Для RPC
		{
		}

		/// <summary>
		/// Конструктор общего назначения
		/// </summary>
		/// <param name="id">Ид</param>
		/// <param name="status">Статус</param>
		/// <param name="type">Вид оплаты</param>
		/// <param name="prepay">Является аванмом</param>
		/// <param name="amount">Сумма, которая выплачена</param>
		/// <param name="rollBackOnFinish">Откатить оплату после печати итога</param>
		/// <param name="counteragentId">Уникальный идентификатор контрагента</param>
		/// <param name="cardInfo">Информация банковской карты</param>
		protected SimplePaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo)
			: base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
		{
		}

		/// <summary>
		/// Конструктор, инициализирующий только id, для внутреннего
		/// использования
		/// </summary>
		/// <param name="id">ID объекта</param>
		protected SimplePaymentItem(Guid id)
			: base(id)
		{
		}

	}
}
