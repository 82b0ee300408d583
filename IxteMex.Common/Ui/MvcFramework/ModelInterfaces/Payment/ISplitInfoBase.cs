/*
 * Common contract for one split item: disposable, with read-only processed, editable, sum and
 * guest members, and settable organization, company and e-invoice printing details held per item.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment {
	public interface ISplitInfoBase : IDisposable {
		Boolean IsProcessed { get; }
		Boolean CanEdit { get; }
		Decimal Sum { get; }
		IBaseOrderGuest Guest { get; }

		OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
		PaCompanyDetails PaCompanyDetails { get; set; }
		Boolean IsNeedPrintEInvoiceCheque { get; set; }
	}
}
