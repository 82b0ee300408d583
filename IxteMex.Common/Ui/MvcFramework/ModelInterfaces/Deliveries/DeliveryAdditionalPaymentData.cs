using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Данные для осуществления оплаты доплаты через любой бекофис\программу, зависящую от него
	/// </summary>
	public sealed class DeliveryAdditionalPaymentData
	{
		/// <summary>
		/// The counteragent is required; a payment without one is rejected at construction.
		/// </summary>
		public DeliveryAdditionalPaymentData(IUser customerLinkedCounteragent)
		{
			if (customerLinkedCounteragent == null)
			{
				throw new ArgumentNullException(nameof(customerLinkedCounteragent));
			}
			CustomerLinkedCounteragent = customerLinkedCounteragent;
		}

		/// <summary>
		/// Контрагент клиента, от имени которого принимается оплата за доплату
		/// </summary>
		public IUser CustomerLinkedCounteragent { get; }
	}
}
