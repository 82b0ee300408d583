/*
 * Builds the delivery bill print model from a delivery order. The order is converted with a fresh
 * ConvertContext, and cheque extensions plus two values read from the order's delivery are
 * attached.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class DeliveryBillCheque : ChequeBase, IDeliveryBillCheque
	{
		private DeliveryBillCheque(
			ConvertContext context,
			IChequeCommonInfo commonInfo,
			IDeliveryOrder order,
			Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
			: base(commonInfo)
		{
			Delivery = context.ConvertOrGetConverted(order);
			// The lazy extension list is passed on as is; this class never reads its Value.
			Extensions = new BillChequeExtensions(chequeExtensions);
			// Both values are copied once here, so later changes on order.Delivery do not show in
			// the model. order.Delivery must be non-null, or these reads throw.
			RepeatDeliveryBillNumber = order.Delivery.RepeatDeliveryBillNumber;
			IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
		}

		public IDelivery Delivery { get; }
		public IBillChequeExtensions Extensions { get; }
		public int RepeatDeliveryBillNumber { get; }
		public bool IsPrintedBillActual { get; }

		internal static IDeliveryBillCheque Create(
			ChequeCommonData data,
			IDeliveryOrder order,
			Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var context = new ConvertContext();
			var commonInfo = context.Convert(data);
			var result = new DeliveryBillCheque(context, commonInfo, order, chequeExtensions);
			return result;
		}
	}
}
