/*
 * Shows one level of a product group tree as a filtered, scrollable list, and lets the user drill
 * down into a group, drill up, or return home. CurrentGroup is the level being shown, and its
 * change handler points the filtered children at the new level and reloads prices. drillDownFrames
 * holds the path of groups entered below the root. A static tracker keeps IsCurrentLevelEmpty and
 * CanDrillUp in step with these collections once StartTracking has run. Refilter and
 * product-reload notifications reapply the filter and repair the path if groups have moved.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.Common.Ui;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Wpf;
using IxteMex.Common.Core.Settings;
using IxteMex.Common.Core.VisualConfig;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.CashSessions;
using IxteMex.Model.DynamicRegion;
using IxteMex.Model.Helpers;



namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// Базовое меню иерархии, с фильтрацией дочерних элементов
    /// </summary>
    internal sealed class HierarchicalMenuModel : BaseDynamicRegionMenuModel, IHierarchicalMenuModel
    {
        private static readonly DependenciesTracker<HierarchicalMenuModel> Tracker = new DependenciesTracker<HierarchicalMenuModel>();

        private readonly IProductGroupModel root;
        private readonly IProductTreeFilter filter;

        /// <summary>
        /// These are the children of CurrentGroup that pass filter.Check, and IsCurrentLevelEmpty
        /// and the scroll list both read from them.
        /// </summary>
        private readonly ReadOnlyFilterCollection<IProductTreeNodeModel> children;
        /// <summary>
        /// Holds the groups entered below the root, top-down, with the current group last; an empty
        /// list means the root is shown.
        /// </summary>
        private readonly ObservableCollectionEx<IProductGroupModel> drillDownFrames;
        private readonly ScrollProxyList<IProductTreeNodeModel> scrollProxyListForChildren;
                
        private static readonly DependencyProperty CurrentGroupProperty = DependencyPropertyHelper<HierarchicalMenuModel>
            .Register(o => o.CurrentGroup, default(IProductGroupModel), CurrentGroupChanged_UpdateCache);
        
        private static readonly DependencyPropertyKey IsCurrentLevelEmptyPropertyKey = DependencyPropertyHelper<HierarchicalMenuModel>
            .RegisterReadOnly(o => o.IsCurrentLevelEmpty, true);
        public static readonly DependencyProperty IsCurrentLevelEmptyProperty = IsCurrentLevelEmptyPropertyKey.DependencyProperty;

        static HierarchicalMenuModel()
        {
            // CanDrillUp is true exactly when at least one frame is stored, so it is false at the
            // root.
            Tracker
                .AddDependency(IsCurrentLevelEmptyPropertyKey, CalcIsEmpty, ObjectPath.Create((HierarchicalMenuModel pg) => pg.children))
                .AddDependency(CanDrillUpPropertyKey, (HierarchicalMenuModel pg) => pg.drillDownFrames.Count > 0, ObjectPath.Create((HierarchicalMenuModel pg) => pg.drillDownFrames));
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        internal HierarchicalMenuModel(IProductGroupModel root, IProductTreeFilter filter, IProductPriceProvider productPriceProvider, IObservable<Unit> allProductsUpdateCompletedNotifications, IDisposable expirationInfoSubscription)
            : base(productPriceProvider, allProductsUpdateCompletedNotifications, expirationInfoSubscription)
        {
            // The root must have no Parent, because DrillUp and UpdateDrillDownFrames end every
            // path at it.
            if (root == null)
                throw new ArgumentNullException("root");
            if (filter == null)
                throw new ArgumentNullException("filter");
            if (root.Parent != null)
                throw new ArgumentOutOfRangeException("root");

            drillDownFrames = new ObservableCollectionEx<IProductGroupModel>();

            this.root = root;
            this.filter = filter;

            // The change handler skips its work here because children is still null, so the
            // filtered collection is built from the root just below.
            CurrentGroup = root;

            children = AddDisposable(ReadOnlyFilterCollection<IProductTreeNodeModel>.Create(CurrentGroup.Children, filter.Check));

            scrollProxyListForChildren = AddDisposable(ScrollProxyList<IProductTreeNodeModel>.Create(children, resetItemOffsetOnSourceChange: true));

            SetPrices();

            ColumnsCount = VisualConfiguration.Instance.CommonProductPanelWidth;
            RowsCount = VisualConfiguration.Instance.FastProductPanelHeight - 1;

            // Tracking starts only after children and drillDownFrames exist, since the tracked
            // paths read them.
            StartTracking(Tracker);

            // Notifications arriving after disposal are dropped.
            AddDisposable(filter.RefilterNotifications.Merge(allProductsUpdateCompletedNotifications)
                .Where(_ => !IsDisposed).Subscribe(_ =>
            {
                children.SetSource(CurrentGroup.Children);
                UpdateDrillDownFrames();
            }));
        }

        /// <summary>
        /// Returns the children without the filter applied, unlike the list that is shown.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<IBaseMenuTreeNodeModel> CurrentChildren
        {
            get
            {
                return CurrentGroup.Children;
            }
        }

        private void UpdateDrillDownFrames()
        {
            // Walks the path in adjacent pairs from the deepest frame up to the root. It picks the
            // deepest frame whose Parent is set but no longer equals the frame above it.
            var group = drillDownFrames.Reverse().ContinueWith(root).Memoize(2, frames => frames.Zip(frames.Skip(1), (current, next) => new { current, next }))
                .Where(pair => pair.current.Parent != null && pair.current.Parent != pair.next).Select(pair => pair.current).FirstOrDefault();
            
            if (group == null)
                return;
            // Keeps that frame and the frames below it, and replaces the frames above with its
            // current ancestors minus the last one, top-down. For example, with frames [A, B, C]
            // under root R, if B now hangs from X under R, the pairs (C,B), (B,A), (A,R) select B
            // and the path becomes [X, B, C].
            var frames = group.Ancestors.SkipLast(1).Reverse().Concat(drillDownFrames.SkipWhile(gr => gr != group)).ToList();
            drillDownFrames.Set(frames);
        }
        
        public IScrollProxyList ScrollProxyListForChildren { get { return this.scrollProxyListForChildren; } }

        /// <summary>
        /// Перейти вверх в иерархии на один уровень
        /// </summary>
        public void DrillUp()
        {
            if (!CanDrillUp)
                throw new InvalidOperationException();

            drillDownFrames.RemoveAt(drillDownFrames.Count - 1);

            if (drillDownFrames.Count == 0)
            {
                CurrentGroup = root;
            }
            else
            {
                // The new last frame becomes the current level only if it still has a Parent.
                // Otherwise the recursive call drops it as well and keeps going up, down to the
                // root if needed.
                var parent = drillDownFrames.Last();
                if (parent.Parent != null)
                {
                    CurrentGroup = parent;
                }
                else
                {
                    DrillUp();
                }
            }
        }


        /// <summary>
        /// Перейти вниз в иерархии на один уровень
        /// </summary>
        public void DrillDown(IProductGroupModel group)
        {
            if (group == null)
                throw new ArgumentNullException("group");

            if (children.Contains(group))
            {
                CurrentGroup = group;
                drillDownFrames.Add(group);
            }
            else
            {
                // A group that is not a visible child must still pass the filter. The path is then
                // rebuilt from its ancestors, without the root, and ends with the group itself.
                if (!filter.Check(group))
                    throw new ArgumentOutOfRangeException("group");
                CurrentGroup = group;
                drillDownFrames.Set(group.Ancestors.StartWith(group).SkipLast(1).Reverse());
            }
        }

        /// <summary>
        /// Drills up one level at a time, so each group in between briefly becomes CurrentGroup. At
        /// the root it does nothing.
        /// </summary>
        public void Home()
        {
            if (!CanDrillUp)
                return;
            DrillUp();
            Home();
        }

        private static bool CalcIsEmpty(HierarchicalMenuModel arg)
        {
            return !arg.children.Any();
        }

        private void CurrentGroupChanged(DpChangedEventArgs<IProductGroupModel> args)
        {
            // Skips the call made during construction, before children exists, and skips a null
            // group.
            if (children != null && args.NewValue != null)
            {
                children.SetSource(args.NewValue.Children);
                SetPrices();
            }
        }

        private static void CurrentGroupChanged_UpdateCache(HierarchicalMenuModel self, DpChangedEventArgs<IProductGroupModel> e) { self.CurrentGroupChanged(e); }

        private IProductGroupModel CurrentGroup { get { return (IProductGroupModel)GetValue(CurrentGroupProperty); } set { SetValue(CurrentGroupProperty, value); } }
        
        public bool IsCurrentLevelEmpty { get { return (bool)GetValue(IsCurrentLevelEmptyProperty); } }
    }
}
