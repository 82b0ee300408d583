/*
 * Builds the print model for a cash memo cheque from an order. Create checks that the common data,
 * cash data and order are present and converts both data objects through one new ConvertContext.
 * It passes that context to the constructor, so the order is converted in the same context. The
 * cash info is stored by CashChequeBase.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class CashMemoCheque : CashChequeBase, ICashMemoCheque
	{
		#region Construction

		private CashMemoCheque(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IBaseOrder order) :
			base(commonInfo, chequeInfo)
		{
			Order = context.ConvertOrGetConverted(order);
		}

		#endregion Construction

		#region ICashMemoCheque Members

		public IOrder Order { get; }

		internal static ICashMemoCheque Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IBaseOrder order)
		{
			if (chequeCommonData == null)
				throw new ArgumentNullException("chequeCommonData");
			if (cashChequeData == null)
				throw new ArgumentNullException("cashChequeData");
			if (order == null)
				throw new ArgumentNullException("order");

			var context = new ConvertContext();
			return new CashMemoCheque(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), order);
		}

		#endregion ICashMemoCheque Members
	}
}
