using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

	/// <summary>
	/// Данные о напечатанном талоне.
	/// </summary>
	[DataClass("VoucherPaymentItem")]
	public class VoucherPaymentItem : SimplePaymentItem
	{

		/// <summary>
		/// Конструктор для RPC
		/// </summary>
		protected VoucherPaymentItem() // Для RPC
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
		/// <param name="vouchersNum">Номер</param>
		public VoucherPaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, int vouchersNum)
			: base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
		{
			// The voucher number is a plain int with no range check, so zero or a negative value
			// is stored as given; the id-only constructor leaves it 0.
			this.vouchersNum = vouchersNum;
		}

		/// <summary>
		/// Конструктор, инициализирующий только id, для внутреннего
		/// использования
		/// </summary>
		/// <param name="id">ID объекта</param>
		public VoucherPaymentItem(Guid id)
			: base(id)
		{
		}

		/// <summary>
		/// Номер
		/// </summary>
		public int VouchersNum
		{
			get { return vouchersNum; }
			set { vouchersNum = value; }
		}

		/// <summary>
		/// Value type, so an entity built by id alone reports 0 rather than null.
		/// </summary>
		private int vouchersNum;

	}
}
