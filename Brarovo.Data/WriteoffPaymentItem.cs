using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Способ оплаты типа "Списание".
	/// </summary>
	[DataClass("WriteoffPaymentItem")]
	public class WriteoffPaymentItem : SimplePaymentItem
	{

		/// <summary>
		/// Конструктор для RPC
		/// </summary>
		protected WriteoffPaymentItem() // Для RPC
		{
		}

		/// <summary>
		/// Конструктор для создания сущности
		/// </summary>
		/// <param name="id">Ид сущности</param>
		/// <param name="status">Статус</param>
		/// <param name="type">Вид оплаты</param>
		/// <param name="prepay">Является аванмом</param>
		/// <param name="amount">Сумма, которая выплачена</param>
		/// <param name="rollBackOnFinish">Откатить оплату после печати итога</param>
		/// <param name="counteragentId">Уникальный идентификатор контрагента</param>
		/// <param name="cardInfo">Информация банковской карты</param>		
		/// <param name="reason">Причина списания</param>
		public WriteoffPaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, string reason)
			: base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
		{
			// The reason is stored as given, null or empty included; whether one is required is
			// not checked here.
			this.reason = reason;
		}

		/// <summary>
		/// Конструктор, инициализирующий только id, для внутреннего
		/// использования
		/// </summary>
		/// <param name="id">ID объекта</param>
		public WriteoffPaymentItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Причина списания
		/// </summary>
		public string Reason
		{
			get { return reason; }
			set { reason = value; }
		}

		/// <summary>
		/// Сотрудник, по заявке которого была произведена соответствующая оплата 8.1 (2015-10-07)
		/// </summary>
		public User Employee
		{
			// No constructor sets the employee; it is assigned only through this setter and is
			// null otherwise.
			get { return employee; }
			set { employee = value; }
		}

		private string reason;

		private User employee;

	}
}
