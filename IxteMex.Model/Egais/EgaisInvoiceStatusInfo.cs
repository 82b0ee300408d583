/*
 * Holds a fixed snapshot of an incoming invoice's status texts, copied in the constructor and
 * exposed read-only. There are five texts: the send error, the confirmation notes, the receive-act
 * comment, the supplier confirmation notes and the process-act comment. Each has a Has flag that
 * is true when its text is not blank. HasProblem is true when any of those five flags is set. The
 * two ticket-act statuses are copied only when their act data exists; otherwise they keep the
 * enum's default value.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IEgaisInvoiceStatusInfo = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais.IEgaisInvoiceStatusInfo;

namespace IxteMex.Model.Egais
{
internal sealed class EgaisInvoiceStatusInfo : IEgaisInvoiceStatusInfo
{
	private readonly string sentErrorMessage;

	private readonly string egaisConfirmData;

	private readonly string ticketActReceiveData;

	private readonly EgaisResultStatus ticketActReveiceDataStatus;

	private readonly string supplierConfirmData;

	private readonly string ticketActProcessData;

	private readonly EgaisResultStatus ticketActProcessDataStatus;

	public string SentErrorMessage => sentErrorMessage;

	public string EgaisConfirmData => egaisConfirmData;

	public string TicketActReceiveData => ticketActReceiveData;

	public EgaisResultStatus TicketActReveiceDataStatus => ticketActReveiceDataStatus;

	public string SupplierConfirmData => supplierConfirmData;

	public string TicketActProcessData => ticketActProcessData;

	public EgaisResultStatus TicketActProcessDataStatus => ticketActProcessDataStatus;

	public bool HasSentErrorMessage => !SentErrorMessage.IsNullOrWhiteSpace();

	public bool HasEgaisConfirmData => !EgaisConfirmData.IsNullOrWhiteSpace();

	public bool HasTicketActReceiveData => !TicketActReceiveData.IsNullOrWhiteSpace();

	public bool HasSupplierConfirmData => !SupplierConfirmData.IsNullOrWhiteSpace();

	public bool HasTicketActProcessData => !TicketActProcessData.IsNullOrWhiteSpace();

	/// <summary>
	/// Returns true as soon as any of the first four texts is present and otherwise falls back to
	/// the process-act text. For example, only a supplier note gives true, while all texts null or
	/// whitespace give false.
	/// </summary>
	public bool HasProblem
	{
		get
		{
			if (!HasSentErrorMessage && !HasEgaisConfirmData && !HasTicketActReceiveData && !HasSupplierConfirmData)
			{
				return HasTicketActProcessData;
			}
			return true;
		}
	}

	public EgaisInvoiceStatusInfo(EgaisIncomingInvoice incomingInvoice)
	{
		if (incomingInvoice == null)
		{
			throw new ArgumentNullException("incomingInvoice");
		}
		sentErrorMessage = incomingInvoice.SentErrorMessage;
		// When the confirmation data is missing, the text stays null and HasEgaisConfirmData is
		// false.
		egaisConfirmData = incomingInvoice.EgaisConfirmData?.Notes;
		// The comment and the status are taken together from the same act, so both are either
		// copied or left at their defaults.
		if (incomingInvoice.TicketActReceiveData != null)
		{
			ticketActReceiveData = incomingInvoice.TicketActReceiveData.Comment;
			ticketActReveiceDataStatus = incomingInvoice.TicketActReceiveData.Status;
		}
		supplierConfirmData = incomingInvoice.SupplierConfirmData?.Notes;
		if (incomingInvoice.TicketActProcessData != null)
		{
			ticketActProcessData = incomingInvoice.TicketActProcessData.Comment;
			ticketActProcessDataStatus = incomingInvoice.TicketActProcessData.Status;
		}
	}
}
}
