/*
 * Carries the user linked to a delivery customer as counteragent. The constructor throws
 * ArgumentNullException on null, so CustomerLinkedCounteragent is never null.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries
{
	public sealed class DeliveryAdditionalPaymentData
	{
		public DeliveryAdditionalPaymentData(IUser customerLinkedCounteragent)
		{
			if (customerLinkedCounteragent == null)
			{
				throw new ArgumentNullException(nameof(customerLinkedCounteragent));
			}

			CustomerLinkedCounteragent = customerLinkedCounteragent;
		}

		public IUser CustomerLinkedCounteragent { get; }
	}
}
