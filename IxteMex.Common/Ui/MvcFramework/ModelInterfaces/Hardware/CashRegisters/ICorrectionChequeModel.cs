/*
 * Describes the form behind a correction cheque for a cash register. It holds an observable list
 * of item lines with a selected item and add/remove availability. It also holds order identity,
 * fiscal and document details, five settable payment amounts and read-only totals and validity
 * flags. Two methods return text summaries of payments and items. The model is IDisposable and
 * exposes a dynamic region model next to the form.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using static Brarovo.Data.ChequeSale;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public interface ICorrectionChequeModel : IDisposable
    {
        ICashRegister CashRegister { get; }

        IDynamicRegionModel DynamicRegion { get; }

        /// <summary>
        /// An ObservableCollection, so views bound to it get notified when lines are added or
        /// removed without reassigning the property.
        /// </summary>
        ObservableCollection<ICorrectionChequeItemModel> Items { get; }

        Guid OrderId { get; set; }

        int OrderNumber { get; set; }

        string FiscalNumber { get; set; }

        /// <summary>
        /// Read-only, while the five payment fields below are settable, so this total comes from
        /// the model and cannot be assigned.
        /// </summary>
        decimal PaymentsSum { get; }

        /// <summary>
        /// Both summaries come back as plain strings built from the current payments and items.
        /// </summary>
        string GetPaymentsInfo();
        string GetItemsInfo();

        /// <summary>
        /// Settable selection within Items; CanAddOne and CanRemoveOne are read-only and come from
        /// the model.
        /// </summary>
        ICorrectionChequeItemModel SelectedItem { get; set; }

        bool CanAddOne { get; }

        bool CanRemoveOne { get; }

        /// <summary>
        /// Накапливаемая сумма чека
        /// </summary>
        decimal FullSum { get; }

        /// <summary>
        /// Признак корректности введенной суммы платежей
        /// </summary>
        bool IsPaymentsSumValid { get; }

        /// <summary>
        /// Признак корректности введенных данных в чек
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Separate from IsValid, so a view can flag the document number by itself.
        /// </summary>
        bool IsDocumentNumberValid { get; }

        FfdDocumentType DocumentType { get; set; }

        ChequeTransferType TransferType { get; set; }

        CorrectionReason CorrectionReason { get; set; }

        CorrectionChequeTaxSystemType TaxSystemType { get; set; }

        /// <summary>
        /// Nullable, so a document date that has not been entered is distinct from any real date.
        /// </summary>
        DateTime? DocumentDate { get; set; }

        string DocumentNumber { get; set; }

        /// <summary>
        /// First of five settable payment amounts (cash, electronic, prepay, credit,
        /// consideration); IsPaymentsSumValid reports whether the entered payments are acceptable.
        /// </summary>
        decimal CashSum { get; set; }

        decimal ElectronicSum { get; set; }

        decimal PrepaySum { get; set; }

        decimal CreditSum { get; set; }

        decimal ConsiderationSum { get; set; }

        /// <summary>
        /// Held as a string, like DocumentNumber and FiscalNumber.
        /// </summary>
        string FiscalSignRef { get; set; }
    }
}
