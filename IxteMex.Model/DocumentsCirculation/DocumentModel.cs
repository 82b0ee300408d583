using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.DocumentsCirculation
{
    /// <summary>
    /// Модель редактируемого документа: его позиции (LinearItems ставит под каждой позицией её упаковки),
    /// раздел, склады и выделение. Any change of the lines, and Touch, marks the document changed. The
    /// edit is in multiple selection while any line is marked for it.
    /// </summary>
    internal sealed class DocumentModel : DisposableModelBase<DocumentModel>, IDocumentModel
    {
        private static readonly System.ComponentModel.DependencyPropertyDescriptor MultipleSelectionDescriptor =
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DocumentItemModel.IsInMultipleSelectionProperty, typeof(DocumentItemModel));

        private readonly ObservableCollection<IDocumentItemModel> items;

        public DocumentModel(IDocumentEntity document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            items = new ObservableCollection<IDocumentItemModel>();
            Items = new ReadOnlyObservableCollection<IDocumentItemModel>(items);
            foreach (var item in document.Items)
            {
                Add(ModelFactory.GetDocumentItem(item));
            }
            LinearItems = AddDisposable(new LinearTreeReadOnlyObservableCollection<IDocumentTreeItemModel>(new DocumentTreeRoot(items)));
            Section = ModelFactory.GetSection(document.RestaurantSection);
        }

        public Guid Id => Document.Id;

        public ISynchronizedFrontEntity AsSynchronizedLockable() => Document.AsSynchronizedLockable();

        public IFriendlyLockable AsFriendlyLockable() => Document.AsFriendlyLockable();

        public IDocumentEntity Document { get; }

        public int Number => Document.Number;

        public IConfigurablePaymentType Type => Document.Type;

        public IStore DestinationStore => Document.DestinationStore;

        public IUser DestinationCustomer => Document.DestinationCustomer;

        public IStore SourceStore => Document.SourceStore;

        public DateTime SavedTime => Document.SavedTime;

        public bool HasChanges { get; private set; }

        public ReadOnlyObservableCollection<IDocumentItemModel> Items { get; }

        public IReadOnlyObservableCollection<IDocumentTreeItemModel> LinearItems { get; }

        public bool SourceStoreDefinedByCookingPlaceType =>
            Type.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromCookingPlaceType;

        public bool DestinationStoreDefinedByCookingPlaceType =>
            Type.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromCookingPlaceType;

        public ISectionModel Section { get; }

        public void AddItem(IDocumentItemModel documentItem)
        {
            Add(documentItem ?? throw new ArgumentNullException(nameof(documentItem)));
            Touch();
        }

        public void RemoveItem(IDocumentItemModel item)
        {
            RemoveItems(new[] { item });
        }

        public void RemoveItems(IEnumerable<IDocumentItemModel> itemsToRemove)
        {
            foreach (var item in itemsToRemove.ToList())
            {
                if (!items.Remove(item))
                {
                    continue;
                }
                if (SelectedItem == item || (SelectedItem as IDocumentItemContainerModel)?.Parent == item)
                {
                    SelectedItem = null;
                }
                MultipleSelectionDescriptor.RemoveValueChanged(item, OnItemMultipleSelectionChanged);
                item.Dispose();
                Touch();
            }
            UpdateSelection();
        }

        public void Touch()
        {
            HasChanges = true;
        }

        private void Add(IDocumentItemModel item)
        {
            items.Add(item);
            MultipleSelectionDescriptor.AddValueChanged(item, OnItemMultipleSelectionChanged);
            UpdateSelection();
        }

        private void OnItemMultipleSelectionChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        private void UpdateSelection()
        {
            SelectionMode = items.Any(i => i.IsInMultipleSelection)
                ? DocumentEditSelectionMode.MultipleSelection
                : DocumentEditSelectionMode.SingleSelection;
            // The edits work on the selected line or container; a size is chosen for a whole line of
            // a product with a size scale.
            CanEditSelectedItem = SelectionMode == DocumentEditSelectionMode.SingleSelection && SelectedItem != null;
            CanEditSize = CanEditSelectedItem && (SelectedItem as IDocumentItemModel)?.Product.Scale != null;
        }

        protected override void DisposeCore()
        {
            foreach (var item in items)
            {
                MultipleSelectionDescriptor.RemoveValueChanged(item, OnItemMultipleSelectionChanged);
                item.Dispose();
            }
            base.DisposeCore();
        }

        /// <summary>The tree's root: the lines, itself out of the linear list.</summary>
        private sealed class DocumentTreeRoot : ITreeItem<IDocumentTreeItemModel>
        {
            public DocumentTreeRoot(IReadOnlyList<IDocumentTreeItemModel> children)
            {
                Children = children;
            }

            public IReadOnlyList<IDocumentTreeItemModel> Children { get; }

            public bool HasChildren => true;

            public bool IncludeInLinearList => false;
        }

        #region dependency properties

        public static readonly DependencyProperty SelectedItemProperty =
            Register<IDocumentTreeItemModel>(o => o.SelectedItem, (m, e) => m.UpdateSelection());

        public IDocumentTreeItemModel SelectedItem
        {
            get { return (IDocumentTreeItemModel)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static readonly DependencyPropertyKey SelectionModePropertyKey = RegisterReadOnly<DocumentEditSelectionMode>(o => o.SelectionMode);
        public static readonly DependencyProperty SelectionModeProperty = SelectionModePropertyKey.DependencyProperty;

        public DocumentEditSelectionMode SelectionMode
        {
            get { return (DocumentEditSelectionMode)GetValue(SelectionModeProperty); }
            private set { SetValue(SelectionModePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey CanEditSelectedItemPropertyKey = RegisterReadOnly<bool>(o => o.CanEditSelectedItem);
        public static readonly DependencyProperty CanEditSelectedItemProperty = CanEditSelectedItemPropertyKey.DependencyProperty;

        public bool CanEditSelectedItem
        {
            get { return (bool)GetValue(CanEditSelectedItemProperty); }
            private set { SetValue(CanEditSelectedItemPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey CanEditSizePropertyKey = RegisterReadOnly<bool>(o => o.CanEditSize);
        public static readonly DependencyProperty CanEditSizeProperty = CanEditSizePropertyKey.DependencyProperty;

        public bool CanEditSize
        {
            get { return (bool)GetValue(CanEditSizeProperty); }
            private set { SetValue(CanEditSizePropertyKey, value); }
        }

        #endregion
    }
}
