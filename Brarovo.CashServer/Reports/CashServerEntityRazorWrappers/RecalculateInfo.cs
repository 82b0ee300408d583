/*
 * Adapts a recalculate info data object for print templates. The cash amounts, difference and date
 * are read straight from the data object, while the user and auth entries are turned into template
 * wrappers through the given context.
 */
namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
	using IxteMex.PrintTemplates.Reports.TemplateModels;
	using IxteMex.PrintTemplates.RmsEntityWrappers;

	using Data = Services.Data;

	internal sealed class RecalculateInfo : IRecalculateInfo
	{
		private readonly Services.RmsEntityRazorWrappers.WrapContext context;
		private readonly Data.IRecalculateInfo recalculateInfo;

		public RecalculateInfo(Services.RmsEntityRazorWrappers.WrapContext context, Data.IRecalculateInfo recalculateInfo)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			if (recalculateInfo == null)
				throw new ArgumentNullException(nameof(recalculateInfo));

			this.context = context;
			this.recalculateInfo = recalculateInfo;
		}

		public decimal RealCashRest => recalculateInfo.RealCashRest;
		public decimal PriorCashRest => recalculateInfo.PriorCashRest;
		public decimal FinalCashRest => recalculateInfo.FinalCashRest;
		public decimal Difference => recalculateInfo.Difference;
		public DateTime Date => recalculateInfo.Date;
		/// <summary>
		/// The user is wrapped on each property read through the context's WrapOrGetWrapped.
		/// </summary>
		public IUser User => context.WrapOrGetWrapped(recalculateInfo.User);
		/// <summary>
		/// The sequence is lazy. Each enumeration creates new AuthData wrappers, and these do not
		/// go through a context lookup.
		/// </summary>
		public IEnumerable<IAuthData> Auths => recalculateInfo.Auths.Select(authData => new Services.RmsEntityRazorWrappers.AuthData(authData, context));
	}
}
