/*
 * Pairs a template-wrapped user with a debt amount for print templates. The user is wrapped once
 * at construction through the entity-level context, and the amount is stored as given.
 */
namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using Services.RmsEntityRazorWrappers;

	using Rms = IxteMex.PrintTemplates.RmsEntityWrappers;
	using Reports = IxteMex.PrintTemplates.Reports;
	using Data = Services.Data;

	internal sealed class WaiterDebtItem : Reports.TemplateModels.IWaiterDebtItem
    {
		private readonly IxteMex.PrintTemplates.RmsEntityWrappers.IUser user;

		private readonly decimal debt;

		public WaiterDebtItem(Services.RmsEntityRazorWrappers.WrapContext context, Data.IUser user, decimal debt)
		{
			this.user = context.WrapOrGetWrapped(user);
			this.debt = debt;
		}

		public Rms.IUser User => user;
		public decimal Debt => debt;
	}
}
