/*
 * Builds the print model for a cash register cheque addition, which adds an order, a cheque task
 * and optional organization details to the common and cash cheque info. Create requires every
 * argument except organizationDetails and converts the data objects through one new
 * ConvertContext. It passes that context on, so the order is converted in the same context. The
 * properties read back private readonly fields that the constructor sets once.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class CashRegisterChequeAddition : CashChequeBase, ICashRegisterChequeAddition
	{
		#region Construction

		private CashRegisterChequeAddition(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IBaseOrder order, Brarovo.Data.ChequeTask chequeTask,
			Brarovo.CashServer.Services.Data.OrganizationDetailsInfo organizationDetails) : base(commonInfo, chequeInfo)
		{
			this.order = context.ConvertOrGetConverted(order);
			// Organization details are optional: a null source gives a null OrganizationDetails,
			// not an empty wrapper.
			this.organizationDetails = organizationDetails == null ? null : new DataModels.OrganizationDetailsInfo(organizationDetails);
			// Create has already rejected a null chequeTask, so a task wrapper is always built
			// here.
			this.chequeTask = new DataModels.ChequeTask(chequeTask);
		}

		#endregion Construction

		#region ICashRegisterChequeAddition Members

		public IChequeTask ChequeTask => chequeTask;
		public IOrder Order => order;
		public IOrganizationDetailsInfo OrganizationDetails => organizationDetails;

		internal static ICashRegisterChequeAddition Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IBaseOrder order, Brarovo.Data.ChequeTask chequeTask,
			Brarovo.CashServer.Services.Data.OrganizationDetailsInfo organizationDetails)
		{
			if (chequeCommonData == null)
				throw new ArgumentNullException("chequeCommonData");
			if (cashChequeData == null)
				throw new ArgumentNullException("cashChequeData");
			if (order == null)
				throw new ArgumentNullException("order");
			if (chequeTask == null)
				throw new ArgumentNullException("chequeTask");

			var context = new ConvertContext();
			return new CashRegisterChequeAddition(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), order, chequeTask, organizationDetails);
		}

		#endregion ICashRegisterChequeAddition Members

		#region Fields

		private readonly IChequeTask chequeTask;
		private readonly IOrder order;
		private readonly IOrganizationDetailsInfo organizationDetails;

		#endregion Fields
	}
}
