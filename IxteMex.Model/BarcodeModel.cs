/*
 * Holds the state of a barcode editor for one section: the selected product, the list of that
 * product's barcode containers with one marked as default, and a menu built for this editor. The
 * static constructor declares the dependency rules once for all instances. Both print flags are
 * recomputed as SelectedProduct != null whenever the selected product changes, and the second flag
 * also when the selected container changes. The constructor then starts that tracking for the new
 * instance. UpdateContainers rebuilds Containers and DefaultContainer from SelectedProduct, so it
 * has to be called after a product is selected.
 */
using System;
using System.Linq;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using Core = Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
    internal sealed class BarcodeModel : DisposableModelBase<BarcodeModel>, IBarcodeModel
    {
#pragma warning disable S1104 // Fields should not have public accessibility
        /// <summary>
        /// Writable dependency properties for the editor selection; SelectedProduct and
        /// SelectedContainer are the inputs watched by the dependency tracker set up in the static
        /// constructor.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SelectedProductProperty = Register<Core.IProduct>(o => o.SelectedProduct);

        public static readonly System.Windows.DependencyProperty DefaultContainerProperty = Register<Core.BarcodeContainer>(o => o.DefaultContainer);

        public static readonly System.Windows.DependencyProperty SelectedContainerProperty = Register<Core.BarcodeContainer>(o => o.SelectedContainer);

        /// <summary>
        /// Read-only properties are registered with a private key so only this class can set them,
        /// while the public DependencyProperty is exposed for binding and lookup.
        /// </summary>
        private static readonly System.Windows.DependencyPropertyKey MenuPropertyKey = RegisterReadOnly<IMenuModel>(o => o.Menu);
        public static readonly System.Windows.DependencyProperty MenuProperty = MenuPropertyKey.DependencyProperty;

        /// <summary>
        /// The dependency tracker computes these flags from the selection; the class properties
        /// have only getters.
        /// </summary>
        private static readonly System.Windows.DependencyPropertyKey CanPrintPriceTicketPropertyKey = RegisterReadOnly(o => o.CanPrintPriceTicket);
        public static readonly System.Windows.DependencyProperty CanPrintPriceTicketProperty = CanPrintPriceTicketPropertyKey.DependencyProperty;

        private static readonly System.Windows.DependencyPropertyKey CanSetAmountAndPrintPriceTicketPropertyKey = RegisterReadOnly(o => o.CanSetAmountAndPrintPriceTicket);
        public static readonly System.Windows.DependencyProperty CanSetAmountAndPrintPriceTicketProperty = CanSetAmountAndPrintPriceTicketPropertyKey.DependencyProperty;

        public static readonly System.Windows.DependencyProperty ShowAllProductsInMenuProperty = Register(o => o.ShowAllProductsInMenu);

        /// <summary>
        /// Created once in the constructor and filled only by UpdateContainers through
        /// Containers.Set, so bindings keep pointing at the same collection object.
        /// </summary>
        public ObservableCollectionEx<Core.BarcodeContainer> Containers { get; private set; }

        private static readonly System.Windows.DependencyPropertyKey SectionPropertyKey = RegisterReadOnly(o => o.Section);
        public static readonly System.Windows.DependencyProperty SectionProperty = SectionPropertyKey.DependencyProperty;
#pragma warning restore S1104 // Fields should not have public accessibility

        /// <summary>
        /// Shared by every instance; it holds the rules declared in the static constructor, and
        /// each instance applies them through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<BarcodeModel> dependencyTracker = new DependenciesTracker<BarcodeModel>();

        public BarcodeModel(ISectionModel section)
        {
            Containers = new ObservableCollectionEx<Core.BarcodeContainer>();

            if (section == null)
                throw new ArgumentNullException(nameof(section));

            // Section and ShowAllProductsInMenu are assigned before the menu is built from this
            // instance. The menu goes through AddDisposable so it is released together with this
            // model.
            Section = section;
            ShowAllProductsInMenu = Services.Config.ShowAllProductsInBarcodeEditor;
            Menu = AddDisposable(ModelFactory.GetMenuForBarcodeEditor(this));
            // Tracking starts last, after every initial value has been assigned.
            StartTracking(dependencyTracker);
        }

        static BarcodeModel()
        {
            // Both flags use the same predicate on SelectedProduct; the second is also
            // re-evaluated on SelectedContainer changes, although its result does not read the
            // container.
            dependencyTracker
                .AddDependency(CanPrintPriceTicketPropertyKey, m => m.SelectedProduct != null, SelectedProductProperty)
                .AddDependency(
                    CanSetAmountAndPrintPriceTicketPropertyKey, m => m.SelectedProduct != null, SelectedContainerProperty,
                    SelectedProductProperty);
        }

        /// <summary>
        /// Выбранный продукт
        /// </summary>
        public Core.IProduct SelectedProduct
        {
            get { return (Core.IProduct)GetValue(SelectedProductProperty); }
            set { SetValue(SelectedProductProperty, value); }
        }

        /// <summary>
        /// Базовый контейнер (ед. измерения)
        /// </summary>
        public Core.BarcodeContainer DefaultContainer
        {
            get { return (Core.BarcodeContainer)GetValue(DefaultContainerProperty); }
            set { SetValue(DefaultContainerProperty, value); }
        }

        /// <summary>
        /// Выбранный контейнер
        /// </summary>
        public Core.BarcodeContainer SelectedContainer
        {
            get { return (Core.BarcodeContainer)GetValue(SelectedContainerProperty); }
            set { SetValue(SelectedContainerProperty, value); }
        }

        /// <summary>
        /// Меню для редактирования
        /// </summary>
        public IMenuModel Menu
        {
            get { return (IMenuModel)GetValue(MenuProperty); }
            private set { SetValue(MenuPropertyKey, value); }
        }

        /// <summary>
        /// Можно ли печатать ценник
        /// </summary>
        public bool CanPrintPriceTicket
        {
            get { return (bool)GetValue(CanPrintPriceTicketProperty); }
        }

        /// <summary>
        /// Можно ли задать цену и напечатать ценник
        /// </summary>
        public bool CanSetAmountAndPrintPriceTicket
        {
            get { return (bool)GetValue(CanSetAmountAndPrintPriceTicketProperty); }
        }

        public bool ShowAllProductsInMenu
        {
            get { return (bool)GetValue(ShowAllProductsInMenuProperty); }
            set { SetValue(ShowAllProductsInMenuProperty, value); }
        }

        /// <summary>
        /// Секция для меню
        /// </summary>
        public ISectionModel Section
        {
            get { return (ISectionModel)GetValue(SectionProperty); }
            private set { SetValue(SectionPropertyKey, value); }
        }

        /// <summary>
        /// Requires SelectedProduct to be set, because its Barcodes, MeasuringUnit and
        /// MeasuringUnitContainer are read without a null check.
        /// </summary>
        public void UpdateContainers()
        {
            // Each barcode pair becomes one entry: Second is passed as the container and First as
            // the barcode text.
            var containers = SelectedProduct.Barcodes.Select(
                barcode => new Core.BarcodeContainer(barcode.Second, barcode.First, null))
                .ToList();
            // The default is the first entry whose container name equals the measuring unit's full
            // name. If none matches, for example when the product has no barcodes, an entry for
            // MeasuringUnitContainer with an empty barcode is added, so a default always exists.
            var defaultContainer = containers.FirstOrDefault(c => c.Container.Name == SelectedProduct.MeasuringUnit.FullName);
            if (defaultContainer == null)
            {
                defaultContainer = new Core.BarcodeContainer(SelectedProduct.MeasuringUnitContainer, string.Empty, null);
                containers.Add(defaultContainer);
            }
            // Entries named like the default come first (false sorts before true), then the rest
            // by name, then by barcode. For example, with unit Piece and entries Box/22, Piece/10,
            // Box/11 the order is Piece/10, Box/11, Box/22.
            Containers.Set(
                containers.OrderBy(
                    c => !c.Container.Name.Equals(defaultContainer.Container.Name)).ThenBy(c => c.Container.Name).ThenBy(
                        c => c.Barcode));
            // Assigned after Containers is filled, so it refers to an item already in the
            // collection.
            DefaultContainer = defaultContainer;
        }
    }
}
