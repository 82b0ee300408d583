using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using System;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель оплаты конкретного предыдущего заказа.
	/// </summary>
	internal sealed class PastOrderPaymentModel : IPastOrderPaymentModel
	{
		private readonly PastOrderPaymentDto payment;

		#region Constructors

		/// <summary>
		/// The DTO is kept by reference and every property reads it on each access.
		/// </summary>
		internal PastOrderPaymentModel(PastOrderPaymentDto payment)
		{
			if (payment == null)
				throw new ArgumentNullException("payment");

			this.payment = payment;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Тип оплаты.
		/// </summary>
		public IPaymentType PaymentType => payment.PaymentType;

		/// <summary>
		/// Категория оплаты.
		/// </summary>
		public PaymentGroup Group => PaymentType.PaymentGroup;

		/// <summary>
		/// Сумма банковской карты или оплаты наличными (в зависимости от категории оплаты).
		/// </summary>
		public decimal Sum => payment.Sum;

		/// <summary>
		/// Название типа оплаты.
		/// </summary>
		public string PaymentTypeName => PaymentType.Name;

		/// <summary>
		/// Является ли оплата предоплатой.
		/// </summary>
		public bool IsPrepay => payment.IsPrepay;
		#endregion
	}
}
