/*
 * Contracts for incoming invoices, their items and their marks. Invoices and items each come as a
 * read-only info shape and as an edit shape with mutators, while marks come only as an edit shape.
 * The invoice info and edit models carry a Guid id through IWithId<Guid>; the item and mark models
 * carry none. An edit invoice lists IEgaisIncomingInvoiceItemInfoModel entries, and an item edit
 * model holds an observable collection of mark edit models.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais
{
    using System;
    using Brarovo.Data;
    using Brarovo.Framework.Data;
    using Core.Collections;

    /// <summary>
    /// New is the first member, so it is also the default value 0 of this enum.
    /// </summary>
    public enum EgaisInvoiceItemsConfirmStatus
    {
        New,
        Confirmed,
        ConfirmedWithChanges,
    }

    public interface IEgaisIncomingInvoiceEditModel : IEntity, IWithId<Guid>
    {
        IReadOnlyObservableCollection<IEgaisIncomingInvoiceItemInfoModel> FilteredInvoiceItems { get; }

        string EgaisDocumentNumber { get; }

        DateTime EgaisCreationDate { get; }

        string Supplier { get; }

        IEgaisInvoiceStatusInfo EgaisInvoiceStatusInfo { get; }

        EgaisMarkConfirm MarkConfirm { get; }

        /// <summary>
        /// GetMarkConfirmBuilder, UpdateMarkConfirm and MarkConfirm all use EgaisMarkConfirm, so a
        /// value built by the first has the type the second accepts.
        /// </summary>
        EgaisMarkConfirm GetMarkConfirmBuilder();

        void UpdateMarkConfirm(EgaisMarkConfirm egaisMarkConfirm);

        string SearchString { get; set; }
    }

    public interface IEgaisIncomingInvoiceInfoModel : IEntity, IWithId<Guid>
    {
        string EgaisDocumentNumber { get; }

        DateTime EgaisCreationDate { get; }

        string Supplier { get; }

        EgaisIncomingInvoiceStatus Status { get; }

        EgaisInvoiceItemsConfirmStatus ItemsConfirmStatus { get; }
    }

    public interface IEgaisIncomingInvoiceItemEditModel
    {
        ObservableCollectionEx<IEgaisIncomingInvoiceItemMarkEditModel> Marks { get; }

        string EgaisProductFullName { get; }

        decimal? Capacity { get; }

        decimal Amount { get; }

        EgaisMarkConfirm MarkConfirm { get; }

        EgaisMarkConfirmItem MarkConfirmItem { get; }

        MvcFramework.ModelInterfaces.Products.Menus.IProductTreeFilter Filter { get; }

        /// <summary>
        /// Calling SetDirty() with no argument passes true; false has to be passed explicitly.
        /// </summary>
        void SetDirty(bool dirty = true);

        void UpdateActualAmount(decimal actualAmount);

        decimal ActualAmount { get; }

        int ConfirmedMarksCount { get; }

        string MarkConfirmText { get; set; }

        Brarovo.CashServer.Services.Data.MessageType MarkConfirmMessageType { get; set; }

        bool IsDirty { get; }

        bool ProgressBarVisible { get; set; }
    }

    public interface IEgaisIncomingInvoiceItemInfoModel
    {
        EgaisIncomingInvoiceItem SourceItem { get; }

        int Num { get; }

        string BRegId { get; }

        string EgaisProductFullName { get; }

        decimal? Capacity { get; }

        decimal Amount { get; }

        bool IsBeer { get; }

        EgaisProductInfo ProductInfo { get; }

        /// <summary>
        /// Takes a whole EgaisMarkConfirm, while the item edit model's UpdateActualAmount takes a
        /// decimal directly.
        /// </summary>
        void UpdateActualAmount(EgaisMarkConfirm markConfirm);

        decimal ActualAmount { get; }
    }

    public interface IEgaisIncomingInvoiceItemMarkEditModel
    {
        int Num { get; }

        string Box { get; }

        string Mark { get; }

        /// <summary>
        /// Unlike Confirm, ClearConfirmation returns a bool, so a caller gets a result back from
        /// clearing but not from confirming.
        /// </summary>
        bool ClearConfirmation();

        void Confirm();

        int ConfirmCount { get; }

        bool Confirmed { get; }
    }
}
