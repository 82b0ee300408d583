using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    /// <summary>
    /// Lockable, so a lock has to be held before the document is edited.
    /// </summary>
    public interface IDocumentModel : ILockable, IEntity, IWithId<Guid>, IDisposable
    {
        IDocumentEntity Document { get; }

        /// <summary>
        /// Номер документа.
        /// </summary>
        Int32 Number { get; }

        IConfigurablePaymentType Type { get; }

        /// <summary>
        /// Склад назначения.
        /// </summary>
        IStore DestinationStore { get; }

        /// <summary>
        /// Ответственный в документе.
        /// </summary>
        IUser DestinationCustomer { get; }

        /// <summary>
        /// Склад источник.
        /// </summary>
        IStore SourceStore { get; }

        /// <summary>
        /// Time of the last save; together with HasChanges it tells whether there are unsaved
        /// edits.
        /// </summary>
        DateTime SavedTime { get; }

        Boolean HasChanges { get; }

        /// <summary>
        /// Позиции документа.
        /// </summary>
        ReadOnlyObservableCollection<IDocumentItemModel> Items { get; }

        /// <summary>
        /// Items and their containers flattened into one list for a tree view.
        /// </summary>
        IReadOnlyObservableCollection<IDocumentTreeItemModel> LinearItems { get; }


        /// <summary>
        /// Признак того, что склад-источник определён типом изготовителя,
        /// и на интерфейсе его выбор должен быть недоступен.
        /// </summary>
        Boolean SourceStoreDefinedByCookingPlaceType { get; }

        /// <summary>
        /// Признак того, что склад-назначения определён типом изготовителя,
        /// и на интерфейсе его выбор должен быть недоступен.
        /// </summary>
        Boolean DestinationStoreDefinedByCookingPlaceType { get; }

        // Раздел, в котором создан расход продукции
        ISectionModel Section { get; }

        void AddItem(IDocumentItemModel documentItem);
        void RemoveItem(IDocumentItemModel item);
        /// <summary>
        /// Batch removal, so many items can be removed in one call.
        /// </summary>
        void RemoveItems(IEnumerable<IDocumentItemModel> itemsToRemove);
        /// <summary>
        /// Marks the document as changed without editing any item.
        /// </summary>
        void Touch();

        /// <summary>
        /// Определяет, предназначен ли вид для отображения единственного документа или для сводного отображения нескольких документов.
        /// </summary>
        DocumentEditSelectionMode SelectionMode { get; }

        /// <summary>
        /// Выделенный для редактирования элемент. 
        /// </summary>
        IDocumentTreeItemModel SelectedItem { get; set; }

        /// <summary>
        /// Проверяет возможность редактирования выделенного элемента.
        /// </summary>
        Boolean CanEditSelectedItem { get; }

        /// <summary>
        /// Проверяет, можно ли редактировать размер или граммаж продукта в выделенном элементе.
        /// </summary>
        Boolean CanEditSize { get; }
    }
}
