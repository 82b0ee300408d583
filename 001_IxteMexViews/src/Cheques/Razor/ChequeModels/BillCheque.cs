/*
 * Builds the print model for a bill cheque from an order. Create rejects null data, order and
 * extensions, then creates one new ConvertContext. That context converts the common data here and,
 * inside the constructor, the order and any additional service items. The lazy extension list is
 * handed to BillChequeExtensions without being evaluated here.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class BillCheque : ChequeBase, IBillCheque
	{
		#region Construction

		private BillCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions,
			IEnumerable<ICookingOrderItem> additionalServiceChequeItems) : base(commonInfo)
		{
			Order = context.ConvertOrGetConverted(order);
			Extensions = new BillChequeExtensions(chequeExtensions);
			// When additional service items are given, RepeatBillNumber stays at 0 and
			// AdditionalServiceChequeInfo is built from those items. When they are null, the
			// order's repeat bill number is copied and the additional info stays null.
			if (additionalServiceChequeItems == null)
			{
				RepeatBillNumber = order.RepeatBillNumber;
			}
			AdditionalServiceChequeInfo = additionalServiceChequeItems == null ? null
				: new AdditionalServiceChequeInfo(additionalServiceChequeItems, context);
		}

		#endregion Construction

		#region Public members

		public int RepeatBillNumber { get; }

		#endregion Public members

		#region IBillCheque Members

		public IOrder Order { get; }
		public IBillChequeExtensions Extensions { get; }
		public IAdditionalServiceChequeInfo AdditionalServiceChequeInfo { get; }
		/// <summary>
		/// This cheque never supplies discount campaign data to the template.
		/// </summary>
		public IDiscountMarketingCampaigns DiscountMarketingCampaigns => null;

		internal static IBillCheque Create(ChequeCommonData data, IBaseOrder order, Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions,
			IEnumerable<ICookingOrderItem> additionalServiceChequeItems)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (order == null)
				throw new ArgumentNullException("order");
			if (chequeExtensions == null)
				throw new ArgumentNullException("chequeExtensions");

			var context = new ConvertContext();
			return new BillCheque(context, context.Convert(data), order, chequeExtensions, additionalServiceChequeItems);
		}

		#endregion IBillCheque Members
	}
}
