/*
 * Disposable contract for the model behind a form where marks are scanned or entered for a dish
 * order entry in an order, optionally under a parent item. It holds the scanned codes and their
 * count, optional mark info, container and packaging amount choices, correction cheque items, and
 * confirmation text with its message type. Most flags have setters, so the implementation or view
 * can switch saving, rescanning, manual entry, packaging edits and progress display on and off.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для создания формы UC ввода марок товаров в обязательном порядке
    /// </summary>
    public interface ICommodityMarkEditModel : IDisposable
    {
        IDishOrderEntry DishOrderEntry { get; }

        /// <summary>Родительский элемент заказа.</summary>
        IProductOrderItem? ParentOrderItem { get; }

        IBaseOrder Order { get; }

        bool CanSkipMarkScan { get; }

        bool IsDeleteMark { get; }

        ICommodityMarkInfo? CommodityMarkInfo { get; set; }

        /// <summary>
        /// No setter, but the value is a mutable List, so the reference stays fixed while its
        /// contents can change.
        /// </summary>
        List<string> Codes { get; }

        void ResetScannedMarks();

        bool ShowScannedMarksCount { get; }

        bool IsScanMarkAgainVisible { get; }

        bool IsCorrectionCheque { get; }

        bool IsSingleScanMode { get; }

        IContainer? SelectedContainer { get; set; }

        IReadOnlyCollection<IContainer> Containers { get; }

        int? PackagingAmount { get; set; }
        
        IReadOnlyCollection<string> IntermediateMarkBarcodes { get; }

        /// <summary>
        /// The interface alone does not require MinMarkCount to be at most MaxMarkCount.
        /// </summary>
        int MinMarkCount { get; }

        int MaxMarkCount { get; }

        IReadOnlyList<ICorrectionChequeItemModel> CorrectionChequeItems { get; }

        /// <summary>
        /// Nullable, so it may be null even when CorrectionChequeItems has entries.
        /// </summary>
        ICorrectionChequeItemModel? CurrentCorrectionChequeItem { get; }

        string? MarkConfirmText { get; set; } 

        MessageType MarkConfirmMessageType { get; set; }

        bool ProgressBarVisible { get; set; }

        bool CanAddPackagingAmount { get; }

        bool CanRemovePackagingAmount { get; }

        bool CanSetPackagingAmount { get; set; }

        bool CanEditPackagingAmount { get; set; }

        bool CanSave { get; set; }

        bool CanScanAgain { get; set; }

        bool CanSetMarkManually { get; set; }

        bool IsRegionalFeaturePanelEnabled { get; set; }

        /// <summary>
        /// Признак того, идёт ли процесс получения информации о марке.
        /// </summary>
        bool IsMarkProcessing { get; set; }

        int ScannedMarksCount { get; set; }

        string? DishName { get; set; }
    }
}
