using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.DocumentsCirculation
{
    /// <summary>
    /// Модель позиции документа: продукт, его размер и упаковки (дочерние узлы дерева документа).
    /// Amount is the sum of the containers' amounts; Save writes size, containers and amount into the
    /// item's builder.
    /// </summary>
    internal sealed class DocumentItemModel : DisposableModelBase<DocumentItemModel>, IDocumentItemModel
    {
        private static readonly System.ComponentModel.DependencyPropertyDescriptor ContainerAmountDescriptor =
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DocumentItemContainerModel.AmountProperty, typeof(DocumentItemContainerModel));

        private readonly IDocumentItemBuilder builder;
        private readonly ObservableCollection<IDocumentItemContainerModel> containers = new ObservableCollection<IDocumentItemContainerModel>();

        /// <summary>A new line made from a stored document item.</summary>
        public DocumentItemModel(IDocumentItem documentItem)
            : this(Services.Documents.CreateDocumentItem(documentItem ?? throw new ArgumentNullException(nameof(documentItem))))
        {
        }

        public DocumentItemModel(IDocumentItemBuilder documentItem)
        {
            builder = documentItem ?? throw new ArgumentNullException(nameof(documentItem));
            Product = builder.Dish;
            FixedMeasuringUnit = builder.FixedMeasuringUnit;
            ProductName = Product.Name;
            ProductSize = builder.ProductSize;
            foreach (var container in builder.Containers)
            {
                AddContainer(container.Container, container.Mode, container.Amount);
            }
            StartTracking(Tracker);
        }

        public IProduct Product { get; }

        public IMeasuringUnit FixedMeasuringUnit { get; }

        public bool BarcodePrinted { get; set; }

        public ICollection<IDocumentItemContainerModel> Containers => containers;

        public IDocumentItemContainerModel AddContainer(IContainer container, InventoryMode containerType, decimal containerAmount)
        {
            var containerModel = new DocumentItemContainerModel(this, container, containerType, containerAmount);
            containers.Add(containerModel);
            ContainerAmountDescriptor.AddValueChanged(containerModel, OnContainerAmountChanged);
            UpdateAmount();
            return containerModel;
        }

        public void RemoveContainer(IDocumentItemContainerModel containerModel)
        {
            if (!containers.Remove(containerModel))
            {
                return;
            }
            ContainerAmountDescriptor.RemoveValueChanged(containerModel, OnContainerAmountChanged);
            containerModel.Dispose();
            UpdateAmount();
        }

        public IDocumentItemBuilder Save()
        {
            builder.ProductSize = ProductSize;
            builder.Containers.Clear();
            foreach (var container in containers)
            {
                builder.Containers.Add(Services.Documents.CreateContainer(container.Container, container.ContainerAmount, container.ContainerType));
            }
            builder.Amount = Amount;
            return builder;
        }

        private void OnContainerAmountChanged(object sender, EventArgs e)
        {
            UpdateAmount();
        }

        private void UpdateAmount()
        {
            Amount = containers.Sum(c => c.Amount);
            CanAddOne = containers.Count == 1 && containers[0].CanAddOne;
            CanRemoveOne = containers.Count == 1 && containers[0].CanRemoveOne;
        }

        protected override void DisposeCore()
        {
            foreach (var container in containers)
            {
                ContainerAmountDescriptor.RemoveValueChanged(container, OnContainerAmountChanged);
                container.Dispose();
            }
            containers.Clear();
            base.DisposeCore();
        }

        #region IDocumentTreeItemModel

        public IReadOnlyList<IDocumentTreeItemModel> Children => containers;

        /// <summary>
        /// Always true, as the order's group nodes: the linear list follows a node's children only
        /// when the node reports them on insertion.
        /// </summary>
        public bool HasChildren => true;

        /// <summary>The line's containers stand under it in the linear list.</summary>
        public bool IncludeInLinearList => true;

        /// <summary>A line steps by one through its one container (common documents hold one per line).</summary>
        public bool CanAddOne
        {
            get { return (bool)GetValue(CanAddOneProperty); }
            private set { SetValue(CanAddOnePropertyKey, value); }
        }

        public bool CanRemoveOne
        {
            get { return (bool)GetValue(CanRemoveOneProperty); }
            private set { SetValue(CanRemoveOnePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey CanAddOnePropertyKey = RegisterReadOnly<bool>(o => o.CanAddOne);
        public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CanRemoveOnePropertyKey = RegisterReadOnly<bool>(o => o.CanRemoveOne);
        public static readonly DependencyProperty CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;

        #endregion

        #region dependency properties

        private static readonly DependencyPropertyKey AmountPropertyKey = RegisterReadOnly<decimal>(o => o.Amount);
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            private set { SetValue(AmountPropertyKey, value); }
        }

        public static readonly DependencyProperty ProductNameProperty = Register<string>(o => o.ProductName);

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public static readonly DependencyProperty ProductSizeProperty = Register<IProductSize>(o => o.ProductSize);

        public IProductSize ProductSize
        {
            get { return (IProductSize)GetValue(ProductSizeProperty); }
            set { SetValue(ProductSizeProperty, value); }
        }

        public static readonly DependencyProperty IsInMultipleSelectionProperty = Register<bool>(o => o.IsInMultipleSelection);

        public bool IsInMultipleSelection
        {
            get { return (bool)GetValue(IsInMultipleSelectionProperty); }
            set { SetValue(IsInMultipleSelectionProperty, value); }
        }

        public static readonly DependencyProperty IsExpandedProperty = Register<bool>(o => o.IsExpanded);

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        private static readonly DependencyPropertyKey ProductNameWithSizePropertyKey = RegisterReadOnly<string>(o => o.ProductNameWithSize);
        public static readonly DependencyProperty ProductNameWithSizeProperty = ProductNameWithSizePropertyKey.DependencyProperty;

        public string ProductNameWithSize => (string)GetValue(ProductNameWithSizeProperty);

        #endregion

        // Declared after the properties it names: static fields initialize in text order.
        private static readonly DependenciesTracker<DocumentItemModel> Tracker = new DependenciesTracker<DocumentItemModel>()
            .AddDependency(ProductNameWithSizePropertyKey,
                           m => m.ProductSize == null
                               ? m.ProductName
                               : string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat, m.ProductName, m.ProductSize.Name),
                           ProductNameProperty, ProductSizeProperty);
    }
}
