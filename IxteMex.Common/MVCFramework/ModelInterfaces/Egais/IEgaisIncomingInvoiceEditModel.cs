/*
 * Declares the contract for editing an incoming EGAIS invoice identified by a Guid: header data,
 * status info and items filtered by SearchString. GetMarkConfirmBuilder hands out a mark
 * confirmation object, and UpdateMarkConfirm takes one back for MarkConfirm.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoiceEditModel : IEntity, IWithId<Guid>
	{
		IReadOnlyObservableCollection<IEgaisIncomingInvoiceItemInfoModel> FilteredInvoiceItems { get; }

		string EgaisDocumentNumber { get; }

		DateTime EgaisCreationDate { get; }

		string Supplier { get; }

		IEgaisInvoiceStatusInfo EgaisInvoiceStatusInfo { get; }

		EgaisMarkConfirm MarkConfirm { get; }

		EgaisMarkConfirm GetMarkConfirmBuilder();

		void UpdateMarkConfirm(EgaisMarkConfirm egaisMarkConfirm);

		string SearchString { get; set; }
	}
}
