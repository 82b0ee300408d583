/*
 * Declares the list summary of an incoming EGAIS invoice: number, creation date, supplier, invoice
 * status and item confirmation status.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoiceInfoModel : IEntity, IWithId<Guid>
	{
		string EgaisDocumentNumber { get; }

		DateTime EgaisCreationDate { get; }

		string Supplier { get; }

		EgaisIncomingInvoiceStatus Status { get; }

		EgaisInvoiceItemsConfirmStatus ItemsConfirmStatus { get; }
	}
}
