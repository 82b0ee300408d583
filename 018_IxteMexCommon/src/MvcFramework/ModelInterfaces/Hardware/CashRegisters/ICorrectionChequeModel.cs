/*
 * Holds the editable state of a correction cheque for a cash register. It keeps the line items and
 * the current selection, and the correction document's type, reason, date and number. It also
 * holds the tax system, the payment sums split by means of payment, and read-only totals and
 * validity flags for the form.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public interface ICorrectionChequeModel : IDisposable
	{
		ICashRegister CashRegister { get; }

		IDynamicRegionModel DynamicRegion { get; }

		ObservableCollection<ICorrectionChequeItemModel> Items { get; }

		Guid OrderId { get; set; }

		string FiscalNumber { get; set; }

		decimal PaymentsSum { get; }

		ICorrectionChequeItemModel SelectedItem { get; set; }

		bool CanAddOne { get; }

		bool CanRemoveOne { get; }

		decimal FullSum { get; }

		bool IsPaymentsSumValid { get; }

		bool IsValid { get; }

		bool IsDocumentNumberValid { get; }

		CorrectionDocumentType DocumentType { get; set; }

		CorrectionReason CorrectionReason { get; set; }

		CorrectionChequeTaxSystemType TaxSystemType { get; set; }

		/// <summary>
		/// Nullable, so the document date can be left unset.
		/// </summary>
		DateTime? DocumentDate { get; set; }

		string DocumentNumber { get; set; }

		decimal CashSum { get; set; }

		decimal ElectronicSum { get; set; }

		decimal PrepaySum { get; set; }

		decimal CreditSum { get; set; }

		decimal ConsiderationSum { get; set; }

		string FiscalSignRef { get; set; }
	}
}
