/*
 * Builds the fast product menu: a grid of named pages, plus the product and group tiles of the
 * selected page, loaded from the quick-label setup of the current section for the day of week of
 * the current business date. Each change source ends in Update: page selection, section change, a
 * new business day (checked each minute and on cafe setup changes), quick-label edits, filter
 * refresh and product reload. Update rebuilds the pages through FillPages, resets the page index
 * if it fell out of range, then replaces the page's items. The CurrentPage change callback keeps
 * currentPageIndex in step with CurrentPage, and callers see only the filtered view of the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.VisualConfig;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using Brarovo.Framework;
using Brarovo.Framework.Common;

#pragma warning disable 649

namespace IxteMex.Model.Products.Menus
{
    /// <summary> Быстрое меню. </summary>
    internal sealed class FastMenuModel : BaseSubMenuModel, IFastMenuModel
    {
        #region Dependency Properties

        /// <summary> Количество столбцов на странице. </summary>
        public static readonly DependencyProperty ColumnsCountProperty =
            Register(o => o.ColumnsCount, 3);

        /// <summary> Количество строк из названий страниц. </summary>
        public static readonly DependencyProperty PageRowsCountProperty =
            Register(o => o.PageRowsCount, 1);

        /// <summary> Количество строк из товаров. </summary>
        public static readonly DependencyProperty ItemRowsCountProperty =
            Register(o => o.ItemRowsCount, 8);

        /// <summary>
        /// Selected page; its change callback forwards to CurrentPageChanged, which moves the
        /// selection flag and reloads items.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyPropertyHelper<FastMenuModel>.Register(
                o => o.CurrentPage,
                null,
                CurrentPageChanged_UpdateCache);

        #endregion // Dependency Properties

        /// <summary>
        /// Position of CurrentPage in pages; Update reads it to choose which page's labels to load.
        /// </summary>
        private int currentPageIndex;
        private ISectionModel currentSection;
        private DayOfWeek currentDayOfWeek;
        private readonly ObservableCollectionEx<IFastMenuPageModel> pages;
        /// <summary>
        /// Every tile built for the current page, before the product tree filter is applied.
        /// </summary>
        private readonly ObservableCollectionEx<IFastMenuItemModelBase> currentPageItems;
        /// <summary>
        /// Filtered view over currentPageItems, disposed with the model through AddDisposable.
        /// </summary>
        private readonly ReadOnlyFilterCollection<IFastMenuItemModelBase> visibleCurrentPageItems;

        private static DependencyProperty Register(System.Linq.Expressions.Expression<Func<FastMenuModel, int>> expression, int defaultValue)
        {
            // Shared setup for the three grid-size properties: an int default plus a validator
            // that rejects values of zero or below.
            return DependencyPropertyHelper<FastMenuModel>.Register(expression, new HandleChangesPropertyMetadata(defaultValue), ValidateRowsColumnsCount);
        }

        private static bool ValidateRowsColumnsCount(object value) { return (int)value > 0; }

        #region Construction

        /// <summary>
        /// Инициализирует модель.
        /// </summary>
        /// <exception cref="ArgumentNullException">sectionProvider is null.</exception>
        /// <exception cref="ArgumentNullException">filter is null.</exception>
        internal FastMenuModel(
            ISectionProvider sectionProvider,
            IProductTreeFilter filter,
            IProductPriceProvider productPriceProvider,
            IObservable<Unit> allProductsUpdateCompletedNotifications,
            IDisposable expirationInfoSubscription)
            : base(productPriceProvider, allProductsUpdateCompletedNotifications, expirationInfoSubscription)
        {
            if (sectionProvider == null)
                throw new ArgumentNullException(nameof(sectionProvider));
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            ColumnsCount = VisualConfiguration.Instance.FastProductPanelWidth;
            PageRowsCount = VisualConfiguration.Instance.FastLabelsPanelHeight;
            // One grid row is taken by page names when page rows exist, e.g. a panel height of 9
            // with page rows leaves 8 item rows.
            ItemRowsCount = VisualConfiguration.Instance.FastProductPanelHeight - (PageRowsCount > 0 ? 1 : 0);

            this.currentSection = sectionProvider.GetSection();
            this.currentDayOfWeek = Services.CafeSessions.GetCurrentBusinessDate(DateTime.Now).DayOfWeek;

            this.pages = new ObservableCollectionEx<IFastMenuPageModel>();
            this.currentPageItems = new ObservableCollectionEx<IFastMenuItemModelBase>();
            // Keeps only items whose tree node passes the filter; the filter is captured here, so
            // later refilters reach it through the RefilterNotifications subscription below.
            this.visibleCurrentPageItems = AddDisposable(ReadOnlyFilterCollection<IFastMenuItemModelBase>.Create(
                                    this.currentPageItems, item => filter.Check(item.ProductTreeNode)));

            // Runs while CurrentPage is still null and currentPageIndex is 0, so it fills pages
            // before pages[0] is read; an empty page list would make that index throw.
            Update();

            // Setting CurrentPage runs CurrentPageChanged, but the index is already 0, so no
            // second Update happens.
            CurrentPage = pages[currentPageIndex];
            CurrentPage.IsSelected = true;

            // Обновление быстрого меню при переходе на новую смену.
            this.AddDisposable(ModelFactory.CurrentTime.MinuteNotifications.Merge(
                                   UiServerEntityChanged<ICafeSetup>.UiDispatcherObservable.Select(_ => DateTime.Now)).
                                   Select(dt => Services.CafeSessions.GetCurrentBusinessDate(dt).DayOfWeek).
                                   Where(day => day != currentDayOfWeek).
                                   Do(day => currentDayOfWeek = day).
                                   Subscribe(_ => Update()));

            this.AddDisposable(UiServerEntityChanged<IQuickLabels>.UiDispatcherObservable.
                Subscribe(_ => Update()));

            // Do runs before Subscribe, so Update already reads the new section.
            this.AddDisposable(sectionProvider.SectionChangedNotifications.
                               Do(_ => this.currentSection = sectionProvider.GetSection()).
                               Subscribe(_ => Update()));

            this.AddDisposable(Observable.Merge(
                filter.RefilterNotifications,
                allProductsUpdateCompletedNotifications).
                Subscribe(_ => Update()));
        }

        #endregion // Construction

        #region Public Properties

        public int ColumnsCount
        {
            get { return (int)GetValue(ColumnsCountProperty); }
            set { SetValue(ColumnsCountProperty, value); }
        }

        public int PageRowsCount
        {
            get { return (int)GetValue(PageRowsCountProperty); }
            set { SetValue(PageRowsCountProperty, value); }
        }

        public int ItemRowsCount
        {
            get { return (int)GetValue(ItemRowsCountProperty); }
            set { SetValue(ItemRowsCountProperty, value); }
        }

        public IReadOnlyObservableCollection<IFastMenuPageModel> Pages
        {
            get { return pages.ReadOnlyView; }
        }

        public IReadOnlyObservableCollection<IFastMenuItemModelBase> CurrentPageItems
        {
            get { return visibleCurrentPageItems; }
        }

        protected override IEnumerable<IBaseMenuTreeNodeModel> CurrentChildren
        {
            // Exposes the unfiltered items' tree nodes to the base class, so items hidden by the
            // filter are still included.
            get { return currentPageItems.Select(item => item.ProductTreeNode); }
        }
        #endregion // Public Properties

        #region Methods

        private void Update()
        {
            // Быстрое меню может не быть настроено - тогда quickLabels == null.
            var quickLabels = Services.Orders.GetFastMenuQuickLabels(currentSection?.RestaurantSection);
            FillPages(quickLabels);

            // When the page list has shrunk below the stored index, selection falls back to the
            // first page. The index is reset before CurrentPage is set, so the callback sees no
            // index change and does not call Update again.
            if (currentPageIndex >= pages.Count)
            {
                currentPageIndex = 0;
                CurrentPage = pages[currentPageIndex];
            }

            // Without a configuration the default pages remain but show no items.
            if (quickLabels == null)
            {
                currentPageItems.Clear();
                return;
            }
            // Labels are indexed by day of week, then page index; labels outside the current
            // column and row counts are dropped, as are labels whose product or group is not
            // found.
            var newItems = quickLabels.Labels[currentDayOfWeek][currentPageIndex] // Лэйблы для текущего дня недели и страницы
                .Where(label => label.ColumnIndex < ColumnsCount && label.RowIndex < ItemRowsCount)
                .Select(label => new { label, product = ModelFactory.AllProducts.GetNotDeletedProductTreeNode(label.ProductId) }) // Находим продукт/группу по идентификатору продукта на лэйбле
                .Where(x => x.product != null) // Если не нашли продукт/группу - лэйбл не отображается.
                .Select(x => CreateItemFor(x.product, x.label)); // Модель элемента по лэйблу и продукту/группе
            // Replaces the whole item list in one call; the filtered view follows it.
            currentPageItems.Set(newItems);

            SetPrices();
        }

        private static IFastMenuItemModelBase CreateItemFor(IProductTreeNodeModel productTreeNode, ILabel label)
        {
            // Any node that is not a product is cast to a group; a node of another kind throws
            // InvalidCastException.
            if (productTreeNode is IProductModel product)
                return new FastMenuItemProductModel(product, label.ColumnIndex, label.RowIndex);

            return new FastMenuItemProductGroupModel((IProductGroupModel)productTreeNode, label.ColumnIndex, label.RowIndex);
        }

        private void FillPages(IQuickLabels quickLabels)
        {
            var pageNames = quickLabels?.PageNames;
            var newPages =
                (pageNames ?? FastMenuPageModel.DefaultPageNames).Take(ColumnsCount * PageRowsCount).Zip(pages.Concat(EnumerableEx.Repeat((IFastMenuPageModel)null)), // Старые и новые названия страниц для быстрых лэйблов совмещаются.
                                (name, page) => new { name, page }).
                Select(pair => pair.page != null && pair.name == pair.page.Name // Если название страницы не поменялось, то используем старую модель, иначе создаём новую.
                                   ? pair.page
                                   : new FastMenuPageModel(pair.name)).ToList();
            pages.Set(newPages);

            // Guards the modulo and division below.
            if (ColumnsCount == 0 || PageRowsCount == 0) return;
            for (int i = 0; i < pages.Count; ++i)
            {
                // Pages fill the grid row by row: with 3 columns the fourth page (i = 3) gets
                // column 0, row 1.
                pages[i].ColumnIndex = i % ColumnsCount;
                pages[i].RowIndex = i / ColumnsCount;
            }
        }

        private void CurrentPageChanged(DpChangedEventArgs<IFastMenuPageModel> e)
        {
            var newCurrentPageIndex = pages.IndexOf(e.NewValue);
            // The new page must already be in pages; null or a page from elsewhere throws.
            if (newCurrentPageIndex < 0) throw new InvalidOperationException();

            if (e.OldValue != null)
            {
                e.OldValue.IsSelected = false;
            }
            if (e.NewValue != null)
            {
                e.NewValue.IsSelected = true;
            }
            // Items reload only when the position changes, so re-selecting the same page does no
            // work.
            if (currentPageIndex != newCurrentPageIndex)
            {
                currentPageIndex = newCurrentPageIndex;
                Update();
            }
        }

        private static void CurrentPageChanged_UpdateCache(FastMenuModel self, DpChangedEventArgs<IFastMenuPageModel> e)
        {
            self.CurrentPageChanged(e);
        }

        public IFastMenuPageModel CurrentPage
        {
            get { return (IFastMenuPageModel)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        #endregion // Methods
    }
}
