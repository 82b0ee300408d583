/*
 * Arranges the filtered kitchen order items into groups shown as blocks in columns, and keeps a
 * selection (blocks in one column plus at most one item) in step with the scrolled window of
 * visible columns. The static constructor registers read-only dependency properties and a tracker
 * that recomputes the selection mode and the previous, current and next visible product counts.
 * The instance constructor seeds an order-item comparer from the cafe setup and subscribes to the
 * product stream. Subclasses supply grouping keys, group models and the block set that forms one
 * selection. Selecting scrolls the view to the selection, and scrolling by other means moves the
 * selection into view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Kitchen
{
	internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel,
		IKitchenProductsByColumnsModel
	{
		/// <summary>
		/// Static, so one tracker is shared by all instances of each closed generic type; the
		/// static constructor runs once per TKitchenItemsGroupKey.
		/// </summary>
		private static readonly DependenciesTracker<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>> Tracker;

		static KitchenProductsByColumnsModel()
		{
			SelectionModePropertyKey = DependencyPropertyHelper<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>>
				.RegisterReadOnly<KitchenProductsSelectionMode>(o => o.SelectionMode);
			SelectionModeProperty = SelectionModePropertyKey.DependencyProperty;
			SelectedBlocksPropertyKey = DependencyPropertyHelper<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>>
				.RegisterReadOnly<IReadOnlyCollection<IKitchenBlock>>(o => o.SelectedBlocks, Array.Empty<IKitchenBlock>(),
					SelectedBlocksChanged_UpdateCache);
			SelectedBlocksProperty = SelectedBlocksPropertyKey.DependencyProperty;
			SelectedItemPropertyKey = DependencyPropertyHelper<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>>
				.RegisterReadOnly<IKitchenBlockOrderItemModel>(o => o.SelectedItem, SelectedItemChanged_UpdateCache);
			SelectedItemProperty = SelectedItemPropertyKey.DependencyProperty;

			// The path runs from the column list through each column's SeparateOrderItems to each
			// item's StatusProperty, so adding or removing a column, changing a column's items or
			// changing any item's status makes the three counts below recalculate.
			var columnsPath = ObjectPath.Create((KitchenProductsByColumnsModel<TKitchenItemsGroupKey> m) => m.columnsInternal)
				.Combine((KitchenBlocksColumn column) => column.SeparateOrderItems)
				.Combine(KitchenOrderItemModel.StatusProperty);
			Tracker = new DependenciesTracker<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>>()
				.AddDependency(SelectionModePropertyKey, m => m.CalculateSelectionMode(),
					SelectedBlocksProperty, SelectedItemProperty)
				.AddDependency(PreviousVisibleProductsCountPropertyKey, m => m.CalcPreviousVisibleProductsCount(),
					columnsPath, FirstVisibleColumnIndexProperty)
				.AddDependency(CurrentVisibleProductsCountPropertyKey, m => m.CalcCurrentVisibleProductsCount(),
					columnsPath, FirstVisibleColumnIndexProperty)
				.AddDependency(NextVisibleProductsCountPropertyKey, m => m.CalcNextVisibleProductsCount(),
					columnsPath, FirstVisibleColumnIndexProperty);
		}

		/// <summary>
		/// Holds one group model per key; each one is disposed in DisposeCore.
		/// </summary>
		private readonly Dictionary<TKitchenItemsGroupKey, KitchenItemsGroupModel> groupModels;

		/// <summary>
		/// The only mutable column list; Columns exposes it through the read-only wrapper, and
		/// ViewColumns is a scroll proxy over the same list that is disposed with the model.
		/// </summary>
		private readonly ObservableCollectionEx<IKitchenBlocksColumn> columnsInternal;
		private readonly ScrollProxyList<IKitchenBlocksColumn> viewColumns;
		private readonly ReadOnlyCollection<IKitchenBlocksColumn> columns;
		/// <summary>
		/// True only while EnsureSelectedColumnIsVisible moves FirstVisibleColumnIndex, so
		/// FirstVisibleColumnIndexChanged does not react to that scroll and reselect.
		/// </summary>
		private bool updatingSelection;
		private readonly bool isServeModel;
		/// <summary>
		/// Holds the current comparer; late subscribers get it at once.
		/// </summary>
		private readonly BehaviorSubject<IComparer<IKitchenOrderItemModel>> orderItemComparer;


		/// <summary>
		/// Groups the filtered kitchen dishes by key (an order, or an order's serve group when
		/// isServeModel) into blocks, laid out in columns; items are ordered by the comparer the
		/// kitchen settings give.
		/// </summary>
		protected KitchenProductsByColumnsModel(IAllKitchenProductsModel allKitchenProducts, bool isServeModel)
			: base(allKitchenProducts)
		{
			this.isServeModel = isServeModel;
			groupModels = new Dictionary<TKitchenItemsGroupKey, KitchenItemsGroupModel>();
			columnsInternal = new ObservableCollectionEx<IKitchenBlocksColumn>();
			columns = new ReadOnlyCollection<IKitchenBlocksColumn>(columnsInternal);
			viewColumns = AddDisposable(ScrollProxyList<IKitchenBlocksColumn>.Create(columnsInternal, true));
			orderItemComparer = AddDisposable(new BehaviorSubject<IComparer<IKitchenOrderItemModel>>(
				KitchenOrderItemCompareSettings.GetOrderItemComparer(
					KitchenOrderItemCompareSettings.GetCompareSettings(Services.Config.CafeSetup.Instance))));
			// Skip(1) drops the value the subject starts with, so OnOrderItemsComparerChanged runs
			// only for later comparer changes.
			AddDisposable(orderItemComparer.Skip(1).Subscribe(OnOrderItemsComparerChanged));
			// The current state first, then the changes, as the other kitchen screens take them.
			AddDisposable(allKitchenProducts.GetCurrentStateOfFilteredProductsObservable()
				.Concat(allKitchenProducts.FilteredProductsSetChanged)
				.Subscribe(OnKitchenProductsUpdated));
			StartTracking(Tracker);
			// Assigned after StartTracking, so the tracker sees this assignment.
			FirstVisibleColumnIndex = 0;
		}

		private static readonly System.Windows.DependencyPropertyKey SelectionModePropertyKey;

		/// <summary>
		/// Идентифицирует свойство зависимости SelectionMode.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SelectionModeProperty;

		private static readonly System.Windows.DependencyPropertyKey SelectedBlocksPropertyKey;

		/// <summary>
		/// Идентифицирует свойство зависимости SelectedBlocks.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SelectedBlocksProperty;

		private static readonly System.Windows.DependencyPropertyKey SelectedItemPropertyKey;

		/// <summary>
		/// Идентифицирует свойство зависимости SelectedItem.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SelectedItemProperty;

		protected sealed override void DisposeCore()
		{
			groupModels.Values.DisposeItems();
			base.DisposeCore();
		}

		/// <summary>
		/// Maps an order item to the key of the group it belongs to.
		/// </summary>
		protected abstract TKitchenItemsGroupKey CreateFromKitchenItemsGroupKey(IKitchenOrderItemModel kitchenOrderItem);

		public ScrollProxyList<IKitchenBlocksColumn> ViewColumns
		{
			get { return viewColumns; }
		}

		public IList<IKitchenBlocksColumn> Columns
		{
			get { return columns; }
		}

		public int SelectedColumnIndex { get; private set; }

		private double SelectedBlockVerticalOffset { get; set; }

		/// <summary>
		/// At most ScreenWidth columns from FirstVisibleColumnIndex: with 7 columns, first index 5
		/// and width 4, Take(Math.Min(2, 4)) yields columns 5 and 6.
		/// </summary>
		private IEnumerable<IKitchenBlocksColumn> VisibleColumns
		{
			get
			{
				return Columns
					.Skip(FirstVisibleColumnIndex)
					.Take(Math.Min(Columns.Count - FirstVisibleColumnIndex, ScreenSettings.ScreenWidth));
			}
		}

		protected abstract KitchenItemsGroupModel CreateKitchenItemsGroupModel(TKitchenItemsGroupKey key);

		protected BehaviorSubject<IComparer<IKitchenOrderItemModel>> OrderItemComparer => orderItemComparer;

		/// <summary>
		/// Old blocks are cleared before new ones are set, so a block in both collections ends up
		/// selected. The casts need the concrete KitchenBlock type.
		/// </summary>
		private void SelectedBlocksChanged(DpChangedEventArgs<IReadOnlyCollection<IKitchenBlock>> e)
		{
			if (e.OldValue != null) e.OldValue.Cast<KitchenBlock>().ForEach(block => block.IsSelected = false);
			if (e.NewValue != null) e.NewValue.Cast<KitchenBlock>().ForEach(block => block.IsSelected = true);
		}

		/// <summary>
		/// The old item is cleared before the new one is set, so reselecting the same item leaves
		/// it selected. The casts need the concrete KitchenBlockOrderItemModel type.
		/// </summary>
		private void SelectedItemChanged(DpChangedEventArgs<IKitchenBlockOrderItemModel> e)
		{
			if (e.OldValue != null) ((KitchenBlockOrderItemModel) e.OldValue).IsSelected = false;
			if (e.NewValue != null) ((KitchenBlockOrderItemModel) e.NewValue).IsSelected = true;
		}

		/// <summary>
		/// Only the first block decides the column. SelectedItem is cleared, and the first block's
		/// vertical offset is stored before the view scrolls to the column.
		/// </summary>
		public void SelectBlocks(IReadOnlyCollection<IKitchenBlock> blocks)
		{
			if (blocks == null) throw new ArgumentNullException("blocks");
			if (blocks.IsEmpty()) throw new InvalidOperationException("blocks cannot be empty");
			var firstBlock = blocks.First();
			var columnIndex = Columns.IndexOf(column => column.Blocks.Contains(firstBlock));
			if (columnIndex == -1) throw new ArgumentException("There is no column containing specified block.");
			SelectedColumnIndex = columnIndex;
			SelectedBlocks = blocks;
			SelectedItem = null;
			SelectedBlockVerticalOffset = Columns[SelectedColumnIndex].GetVerticalOffset(SelectedBlocks.First());
			EnsureSelectedColumnIsVisible();
		}

		/// <summary>
		/// Returns the blocks that are selected together when the selection starts at firstBlock;
		/// SelectItem and FirstVisibleColumnIndexChanged pass the result to SelectBlocks.
		/// </summary>
		public abstract IReadOnlyCollection<IKitchenBlock> GetKitchenBlocks(IKitchenBlock firstBlock);

		public void SelectItem(IKitchenBlockOrderItemModel item)
		{
			if (item == null) throw new ArgumentNullException("item");
			// SingleOrDefault throws if the item sits in more than one selected block.
			var selectedItemBlock = SelectedBlocks.SingleOrDefault(block => block.Items.Contains(item));
			if (selectedItemBlock == null)
			{
				// With no block holding the item, this falls back to the first selected block;
				// First throws when nothing is selected yet.
				var firstBlock = Columns.SelectMany(column => column.Blocks).SingleOrDefault(block => block.Items.Contains(item)) ??
				                 SelectedBlocks.First();
				SelectBlocks(GetKitchenBlocks(firstBlock));
			}
			else
			{
				SelectedColumnIndex = Columns.IndexOf(column => column.Blocks.Contains(selectedItemBlock));
			}
			// Set last because SelectBlocks clears SelectedItem.
			SelectedItem = item;
		}

		/// <summary>
		/// With width 4 and first index 2: selecting column 1 sets first to 1; selecting 6 gives 6
		/// - 4 &gt;= 2, so first becomes 3 and columns 3 to 6 show; selecting 3 with 5 columns
		/// leaves 5 - 2 = 3 &lt; 4 columns, so first becomes Math.Max(0, 1) = 1 to fill the screen.
		/// </summary>
		private void EnsureSelectedColumnIsVisible()
		{
			updatingSelection = true;
			if (SelectedColumnIndex < FirstVisibleColumnIndex)
			{
				FirstVisibleColumnIndex = SelectedColumnIndex;
			}
			else if (SelectedColumnIndex - ScreenSettings.ScreenWidth >= FirstVisibleColumnIndex)
			{
				FirstVisibleColumnIndex = SelectedColumnIndex - ScreenSettings.ScreenWidth + 1;
			}
			else if (FirstVisibleColumnIndex > 0 && Columns.Count - FirstVisibleColumnIndex < ScreenSettings.ScreenWidth)
			{
				FirstVisibleColumnIndex = Math.Max(0, Columns.Count - ScreenSettings.ScreenWidth);
			}
			updatingSelection = false;
		}

		/// <summary>
		/// Runs when the window moves by other means than EnsureSelectedColumnIsVisible. If the
		/// selected column is still visible, nothing changes.
		/// </summary>
		protected sealed override void FirstVisibleColumnIndexChanged()
		{
			if (IsDisposed || updatingSelection) return;
			var firstVisibleColumnNotContainsSelectedColumn = SelectedColumnIndex < FirstVisibleColumnIndex ||
			                                                  SelectedColumnIndex >=
			                                                  FirstVisibleColumnIndex + ScreenSettings.ScreenWidth ||
			                                                  SelectedColumnIndex >= Columns.Count;
			if (!firstVisibleColumnNotContainsSelectedColumn) return;
			// The item is cleared, but a selected block still in a visible column keeps the block
			// selection.
			SelectedItem = null;
			if (
				Columns.Skip(FirstVisibleColumnIndex).Take(ScreenSettings.ScreenWidth).Any(column => column.Blocks.Any(b => b.IsSelected)))
			{
				return;
			}
			// Otherwise the selection moves to the group starting at the first block of the first
			// visible column; an empty column leaves no blocks selected.
			var blocks = Columns[FirstVisibleColumnIndex].Blocks;
			if (blocks.Any())
			{
				SelectBlocks(GetKitchenBlocks(blocks.First()));
			}
		}
	}
}
