/*
 * Turns key presses on a kitchen display, whose products are laid out in columns of blocks, into
 * paging, status changes, assembly-chart requests and selection moves. HandleKeyPress handles
 * paging, the assembly chart and the Insert chooser itself. It sends every other action to one of
 * three selection-state objects. CurrentState picks that object from the model's SelectionMode on
 * each key press, so the active behaviour always follows what the model reports at that moment.
 * All three states read and write the same model instance. Keys not listed fall through to the
 * base controller and are left unhandled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Kitchen
{
	/// <summary>
	/// Base for column-based kitchen screens; derived classes supply only the model and screen
	/// controller passed to the constructor.
	/// </summary>
	internal abstract class ColumnsNavigationController : KeyboardNavigationController
	{
		private readonly IKitchenProductsByColumnsModel model;
		/// <summary>
		/// The three state objects are built once in the constructor and reused; CurrentState
		/// returns one of them per key press.
		/// </summary>
		private readonly ISelectionState blockSelection;
		private readonly ISelectionState itemSelection;
		private readonly ISelectionState emptySelection;

		protected ColumnsNavigationController(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController) : base(model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			if (kitchenScreenController == null)
				throw new ArgumentNullException(nameof(kitchenScreenController));

			this.model = model;
			blockSelection = new BlockSelectionState(model, kitchenScreenController);
			itemSelection = new ItemSelectionState(model, kitchenScreenController);
			emptySelection = new EmptySelectionState();
		}

		#region KeyboardNavigationController

		/// <summary>
		/// Every recognised key ends by setting e.Handled; the default branch returns early so the
		/// base class decides whether the key is handled.
		/// </summary>
		public override void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.PageUp:
					PageUp();
					break;
				
				case Key.PageDown:
					PageDown();
					break;
				
				case Key.Enter:
					CurrentState.Enter();
					break;
				
				case Key.Escape:
					CurrentState.Exit();
					break;
				
				case Key.Space:
					CurrentState.OpenActionsDialog();
					break;
				
				case Key.Left:
					CurrentState.ScrollLeft();
					break;
				
				case Key.Right:
					CurrentState.ScrollRight();
					break;
				
				case Key.Up:
					CurrentState.ScrollUp();
					break;
				
				case Key.Down:
					CurrentState.ScrollDown();
					break;
				
				case Key.Home:
					CurrentState.ScrollHome();
					break;

				// Letter keys set a fixed status: Q Idle, W, T, Y, U Processing1 to Processing4, E
				// Processed, R Served.
				case Key.Q:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Idle);
					break;

				case Key.W:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Processing1);
					break;

				case Key.T:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Processing2);
					break;

				case Key.Y:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Processing3);
					break;

				case Key.U:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Processing4);
					break;

				case Key.E:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Processed);
					break;

				case Key.R:
					CurrentState.ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Served);
					break;

				// Plus and minus on both the numeric keypad and the main keyboard step the status
				// forward or back.
				case Key.Add:
				case Key.OemPlus:
					CurrentState.SetNextStatus();
					break;

				case Key.Subtract:
				case Key.OemMinus:
					CurrentState.SetPreviousStatus();
					break;

				case Key.NumPad0:
				case Key.D0:
					// A selected item opens its own chart. With no item selected and exactly one
					// block selected, a chart opens only if that block holds exactly one product
					// model; otherwise nothing happens. With zero or several blocks selected, the
					// user is asked to pick a product.
					if (model.SelectedItem != null)
						Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(model.SelectedItem.OrderItem, e);
					else
					{
						if (model.SelectedBlocks.Count == 1)
						{
							List<IKitchenBlockProductModel> productModels = model.SelectedBlocks.First().Items.OfType<IKitchenBlockProductModel>().ToList();
							if (productModels?.Count == 1)
							{
								IKitchenBlockOrderItemModel blockModel = productModels.First();
								if (blockModel != null)
									Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(blockModel.OrderItem, e);
							}
						}
						else
							Common.Ui.MvcFramework.Events.OnSelectProductAndShowAsemblyChart(null, e);
					}
					break;

				case Key.Insert:
					ShowInsertButtonActionSelectDialog(e);
					break;
					

				// Digits 1 to 9 pass a 1-based position to ScrollToIndex; only block selection
				// acts on it.
				case Key.NumPad1:
				case Key.D1:
					CurrentState.ScrollToIndex(1);
					break;

				case Key.NumPad2:
				case Key.D2:
					CurrentState.ScrollToIndex(2);
					break;

				case Key.NumPad3:
				case Key.D3:
					CurrentState.ScrollToIndex(3);
					break;

				case Key.NumPad4:
				case Key.D4:
					CurrentState.ScrollToIndex(4);
					break;

				case Key.NumPad5:
				case Key.D5:
					CurrentState.ScrollToIndex(5);
					break;

				case Key.NumPad6:
				case Key.D6:
					CurrentState.ScrollToIndex(6);
					break;

				case Key.NumPad7:
				case Key.D7:
					CurrentState.ScrollToIndex(7);
					break;

				case Key.NumPad8:
				case Key.D8:
					CurrentState.ScrollToIndex(8);
					break;

				case Key.NumPad9:
				case Key.D9:
					CurrentState.ScrollToIndex(9);
					break;

				default:
					base.HandleKeyPress(e);
					return;
			}
			e.Handled = true;
		}

		#endregion KeyboardNavigationController

		#region Implementation

		/// <summary>
		/// Builds a two-entry chooser: a status move, backward in recall mode and forward
		/// otherwise, followed by opening the tech card. The local chooser named model hides the
		/// field, hence this.model below. The chooser is disposed once ShowChooserPopup returns.
		/// </summary>
		private void ShowInsertButtonActionSelectDialog(KeyEventArgs e)
		{
			using (IChooserModel<string> model = Controller.ModelFactory.GetChooser<string>(null))
			{
				if (this.model.AllKitchenProducts.IsRecallMode)
					model.AddItem(KitchenDisplayLocalResources.MoveDishToThePrevState, () => CurrentState.SetPreviousStatus());
				else
					model.AddItem(KitchenDisplayLocalResources.MoveDishToTheNextState, () => CurrentState.SetNextStatus());
				
				if (this.model.SelectedItem != null)
					model.AddItem(CommonUILocalResources.OpenTechCard, () => Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(this.model.SelectedItem.OrderItem, e));
				else
				{
					// Unlike the 0 key, this counts all block items and casts the single one; if
					// that item is not an order item, the product chooser is offered instead.
					if (this.model.SelectedBlocks.Count == 1 && this.model.SelectedBlocks.First().Items.Count == 1)
					{
						IKitchenBlockItemModel firstItem = this.model.SelectedBlocks.First().Items.First();
						IKitchenBlockOrderItemModel blockModel = firstItem as IKitchenBlockOrderItemModel;
						if (blockModel != null)
							model.AddItem(CommonUILocalResources.OpenTechCard, () => Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(blockModel.OrderItem, e));
						else
							model.AddItem(CommonUILocalResources.OpenTechCard, () => Common.Ui.MvcFramework.Events.OnSelectProductAndShowAsemblyChart(null, e));
					}
					else
						model.AddItem(CommonUILocalResources.OpenTechCard, () => Common.Ui.MvcFramework.Events.OnSelectProductAndShowAsemblyChart(null, e));

				}
				// Preselects the first entry, which is always the status move.
				model.SelectedItem = model.Items.FirstOrDefault();
				Controller.ViewManager.ShowChooserPopup(model, CommonUILocalResources.SelectActionTitle, null);
			}
		}

		/// <summary>
		/// Moves the view one screen width left, clamped at column 0. Example: first visible 7,
		/// width 5 gives 2; from 3 it gives 0.
		/// </summary>
		private void PageUp()
		{
			const int newStatusIndex = 0;
			model.FirstVisibleColumnIndex = Math.Max(newStatusIndex, model.FirstVisibleColumnIndex - model.ScreenSettings.ScreenWidth);
		}

		/// <summary>
		/// Moves one screen width right without passing the last full page. Example: 12 columns,
		/// width 5, so the last page starts at 7; from 0 it goes to 5, and from 5 it goes to min(7,
		/// 10) = 7. With fewer columns than the width, the negative last page is clamped to 0.
		/// </summary>
		private void PageDown()
		{
			int lastPageIndex = model.Columns.Count - model.ScreenSettings.ScreenWidth;
			int nextPageIndex = model.FirstVisibleColumnIndex + model.ScreenSettings.ScreenWidth;
			model.FirstVisibleColumnIndex = Math.Max(0, Math.Min(lastPageIndex, nextPageIndex));
		}

		/// <summary>
		/// Read anew on every call; an unknown SelectionMode throws NotSupportedException.
		/// </summary>
		private ISelectionState CurrentState
		{
			get
			{
				var selectionMode = model.SelectionMode;
				switch (selectionMode)
				{
					case KitchenProductsSelectionMode.None:
						return emptySelection;
					case KitchenProductsSelectionMode.Block:
						return blockSelection;
					case KitchenProductsSelectionMode.Item:
						return itemSelection;
					default:
						throw new NotSupportedException(model.SelectionMode.ToString());
				}
			}
		}

		private interface ISelectionState
		{
			void ScrollLeft();

			void ScrollRight();

			void ScrollUp();

			void ScrollDown();

			void Enter();

			void Exit();

			void OpenActionsDialog();

			void ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus newStatus);

			void SetNextStatus();

			void SetPreviousStatus();

			void ScrollToIndex(int index);

			void ScrollHome();
		}

		#region SelectionStates

		/// <summary>
		/// Block mode: the selection is every block of one items group, which can span several
		/// columns. The code requires at least one selected block, because it reads
		/// SelectedBlocks.First() throughout.
		/// </summary>
		private sealed class BlockSelectionState : ISelectionState
		{
			private readonly IKitchenProductsByColumnsModel model;
			private readonly IKitchenScreenController kitchenScreenController;

			public BlockSelectionState(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController)
			{
				this.model = model;
				this.kitchenScreenController = kitchenScreenController;
			}

			public void ScrollLeft()
			{
				// If the selected column lies left of the viewport, the view scrolls one column
				// and the selection stays. Otherwise the selection moves into the previous column;
				// at column 0 nothing happens.
				if (model.SelectedColumnIndex < model.FirstVisibleColumnIndex)
				{
					model.FirstVisibleColumnIndex--;
					return;
				}
				
				int previousColumnIndex = model.SelectedColumnIndex - 1;
				if (previousColumnIndex < 0)
					return;

				IKitchenBlocksColumn previousColumn = model.Columns[previousColumnIndex];

				SelectNeighboringBlockFrom(previousColumn);
			}

			public void ScrollRight()
			{
				// lastIndex is the first column just past the viewport. Example: first visible 2,
				// width 4 gives 6. If that column starts with the selected group, the group
				// continues off screen, so the view scrolls by one instead of moving the
				// selection.
				IKitchenItemsGroupModel selectedGroup = model.SelectedBlocks.First().ItemsGroup;

				int lastIndex = model.FirstVisibleColumnIndex + model.ScreenSettings.ScreenWidth;
				if (lastIndex < model.Columns.Count && GetFirstGroupOrDefault(model.Columns[lastIndex]) == selectedGroup)
				{
					model.FirstVisibleColumnIndex++;
					return;
				}

				// Columns whose first block belongs to the selected group are skipped, so a group
				// spanning columns is passed as a whole. An empty column has a null group, stops
				// the skip, and is then rejected below.
				IKitchenBlocksColumn nextColumn = model.Columns.Skip(model.SelectedColumnIndex + 1).SkipWhile(column => GetFirstGroupOrDefault(column) == selectedGroup).FirstOrDefault();
				if (nextColumn == null)
					return;
				
				if (nextColumn.Blocks.Count == 0)
					return;

				SelectNeighboringBlockFrom(nextColumn);
			}

			public void ScrollUp()
			{
				// Looks only at columns up to and including the selected one, flattened in column
				// order, so Up walks backward through blocks in reading order.
				var lastColumns = model.Columns.Take(model.SelectedColumnIndex + 1).ToArray();
				if (lastColumns.IsEmpty() || lastColumns.All(c => c.Blocks.Count == 0))
					return;

				IKitchenBlock block = GetNearestLastBlock(lastColumns, model.SelectedBlocks.First());
				if (block == null)
					return;

				// The selection changes only if the model returns a non-empty set of blocks for
				// the found block.
				IReadOnlyCollection<IKitchenBlock> blocks = model.GetKitchenBlocks(block);
				if (!blocks.IsEmpty())
					model.SelectBlocks(blocks);
			}

			public void ScrollDown()
			{
				// Looks only at columns from the selected one onward, so Down walks forward
				// through blocks in reading order.
				var lastColumns = model.Columns.Skip(model.SelectedColumnIndex).ToArray();
				if (lastColumns.IsEmpty() || lastColumns.All(c => c.Blocks.Count == 0))
					return;

				IKitchenBlock block = GetNearestFirstBlock(lastColumns, model.SelectedBlocks.First());
				if (block == null)
					return;

				IReadOnlyCollection<IKitchenBlock> blocks = model.GetKitchenBlocks(block);
				if (!blocks.IsEmpty())
					model.SelectBlocks(blocks);
			}

			/// <summary>
			/// Finds the first column, from the first visible one, that holds a selected block, and
			/// focuses that block's first focusable item. Nothing happens if no item is focusable.
			/// </summary>
			public void Enter()
			{
				IKitchenBlockOrderItemModel firstItem = null;
				foreach (var column in model.Columns.Skip(model.FirstVisibleColumnIndex))
				{
					var block = column.Blocks.FirstOrDefault(b => b.IsSelected);
					if (block == null)
						continue;

					firstItem = block.Items.GetFocusableBlockItems().FirstOrDefault();
					break;
				}
				if (firstItem == null)
					return;

				model.SelectItem(firstItem);
			}

			/// <summary>
			/// Block level is the outermost selection here, so Escape does nothing.
			/// </summary>
			public void Exit()
			{
			}

			public void OpenActionsDialog()
			{
				Common.Ui.MvcFramework.Events.OnShowKitchenItemsGroupActionsPopup(null, model.SelectedBlocks.First());
			}

			/// <summary>
			/// Status operations act on the whole group of the first selected block: its order and
			/// all of its items not marked deleted.
			/// </summary>
			public void ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus newStatus)
			{
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatus(SelectedOrder, SelectedOrderItems, newStatus, model.AllKitchenProducts, kitchenScreenController);
			}

			public void SetNextStatus()
			{
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToNext(SelectedOrder, SelectedOrderItems, model.AllKitchenProducts, kitchenScreenController, true);
			}

			public void SetPreviousStatus()
			{
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToPrevious(SelectedOrder, SelectedOrderItems, model.AllKitchenProducts, kitchenScreenController);
			}

			public void ScrollToIndex(int index)
			{
				// Flattens the blocks of the visible columns in column order and takes the
				// index-th one, 1-based. Example: visible columns with 2, 1 and 3 blocks and index
				// 4 give the first block of the third column. An index past the end selects
				// nothing.
				IKitchenBlock block = model.Columns.Skip(model.FirstVisibleColumnIndex).Take(model.ScreenSettings.ScreenWidth).ToArray().SelectMany(column => column.Blocks).Skip(index - 1).FirstOrDefault();
				if (block != null)
					model.SelectBlocks(model.GetKitchenBlocks(block));
			}

			public void ScrollHome()
			{
				// Only raises the reset-scroll event; the selection is not changed here.
				Common.Ui.MvcFramework.Events.OnResetKitchenDisplayScrollPosition(null);
			}

			private static IKitchenBlock GetNearestFirstBlock(IKitchenBlocksColumn[] columns, IKitchenBlock currentBlock)
			{
				if (columns == null)
					throw new ArgumentNullException(nameof(columns));
				if (currentBlock == null)
					throw new ArgumentNullException(nameof(currentBlock));

				IKitchenBlock[] allBlocks = columns.SelectMany(column => column.Blocks).ToArray();
				// Takes the current block and every block after it. If the current block is not in
				// these columns, the search falls back to all of their blocks. The result is the
				// first block of a different group.
				IKitchenBlock[] nextBlocksInGroup = allBlocks.SkipWhile(block => block != currentBlock).ToArray();
				if (nextBlocksInGroup.IsEmpty())
					nextBlocksInGroup = allBlocks;

				return (from block in nextBlocksInGroup where block.ItemsGroup != currentBlock.ItemsGroup select block).FirstOrDefault();
			}

			private static IKitchenBlock GetNearestLastBlock(IKitchenBlocksColumn[] columns, IKitchenBlock currentBlock)
			{
				if (columns == null)
					throw new ArgumentNullException(nameof(columns));
				if (currentBlock == null)
					throw new ArgumentNullException(nameof(currentBlock));
				
				IKitchenBlock[] allBlocks = columns.SelectMany(column => column.Blocks).ToArray();
				// Takes the blocks before the current one. If there are none, it falls back to all
				// blocks in these columns, so the last other-group block there is chosen even if
				// it lies below.
				IKitchenBlock[] nextBlocksInGroup = allBlocks.TakeWhile(block => block != currentBlock).ToArray();
				if (nextBlocksInGroup.IsEmpty())
					nextBlocksInGroup = allBlocks;
				
				return (from block in nextBlocksInGroup where block.ItemsGroup != currentBlock.ItemsGroup select block).LastOrDefault();
			}

			private void SelectNeighboringBlockFrom(IKitchenBlocksColumn column)
			{
				// Keeps the vertical position: it takes the last block in the target column whose
				// offset is at or above the current block's offset. Last() requires at least one
				// such block.
				double currentOffset = model.Columns[model.SelectedColumnIndex].GetVerticalOffset(model.SelectedBlocks.First());
				IKitchenBlock nextBlock = column.Blocks.TakeWhile(block => column.GetVerticalOffset(block) <= currentOffset).Last();
				// Selects that group's blocks across all columns, not only in the target column.
				model.SelectBlocks(model.Columns.SelectMany(c => c.Blocks).Where(block => block.ItemsGroup == nextBlock.ItemsGroup).ToList());
			}

			#region Implementation

			private static IKitchenItemsGroupModel GetFirstGroupOrDefault(IKitchenBlocksColumn column)
			{
				// Returns null for an empty column, and callers treat that as no group.
				return column.Blocks.Any() ? column.Blocks.First().ItemsGroup : null;
			}

			/// <summary>
			/// Deleted != true keeps items whose Deleted is null as well as false.
			/// </summary>
			private IEnumerable<IKitchenOrderItemModel> SelectedOrderItems => model.SelectedBlocks.First().ItemsGroup.Items.Where(productModel => productModel.Deleted != true);

			private IKitchenOrderModel SelectedOrder => model.SelectedBlocks.First().ItemsGroup.Order;

			#endregion Implementation
		}

		/// <summary>
		/// Item mode moves only Up and Down through the focusable items of all selected blocks,
		/// flattened in block order. Left, Right and numbered jumps do nothing.
		/// </summary>
		private sealed class ItemSelectionState : ISelectionState
		{
			private readonly IKitchenProductsByColumnsModel model;
			private readonly IKitchenScreenController kitchenScreenController;
			
			public ItemSelectionState(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController)
			{
				this.model = model;
				this.kitchenScreenController = kitchenScreenController;
			}

			public void ScrollLeft()
			{
			}

			public void ScrollRight()
			{
			}

			private void ScrollToRightColumn()
			{
				// Scrolls one column right when the selected column is at or past the viewport's
				// end. Example: first visible 2, width 4 and selected column 6 give first visible
				// 3.
				if (model.FirstVisibleColumnIndex + model.ScreenSettings.ScreenWidth <= model.SelectedColumnIndex && model.Columns.Count > model.SelectedColumnIndex)
				{
					model.FirstVisibleColumnIndex++;
				}
			}

			private void ScrollToLeftColumn()
			{
				if (model.FirstVisibleColumnIndex > model.SelectedColumnIndex)
				{
					model.FirstVisibleColumnIndex--;
				}
			}

			public void ScrollUp()
			{
				// The item just before the current one in the flattened list; at the first item
				// nothing happens.
				IKitchenBlockOrderItemModel nextItem = model.SelectedBlocks.SelectMany(block => block.Items.GetFocusableBlockItems()).TakeWhile(item => item != model.SelectedItem).LastOrDefault();
				if (nextItem == null)
					return;

				model.SelectItem(nextItem);
				ScrollToLeftColumn();
			}

			public void ScrollDown()
			{
				// The item just after the current one; at the last item nothing happens.
				IKitchenBlockOrderItemModel nextItem = model.SelectedBlocks.SelectMany(block => block.Items.GetFocusableBlockItems()).SkipWhile(item => item != model.SelectedItem).Skip(1).FirstOrDefault();
				if (nextItem == null)
					return;

				model.SelectItem(nextItem);
				ScrollToRightColumn();
			}

			/// <summary>
			/// Enter and Escape both leave item focus.
			/// </summary>
			public void Enter()
			{
				Exit();
			}

			public void Exit()
			{
				// Re-selecting the already selected blocks puts the focus back on the blocks as a
				// whole.
				model.SelectBlocks(model.SelectedBlocks);
			}

			public void OpenActionsDialog()
			{
				Common.Ui.MvcFramework.Events.OnShowKitchenProductActionsPopup(null, model.SelectedItem);
			}

			public void ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus newStatus)
			{
				
				// In item mode, status operations touch only the focused item, passed as a
				// one-element sequence with its own order.
				IKitchenOrderItemModel orderItem = model.SelectedItem.OrderItem;
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatus(orderItem.Order, orderItem.AsSequence(), newStatus, model.AllKitchenProducts, kitchenScreenController);
			}

			public void SetNextStatus()
			{
				IKitchenOrderItemModel orderItem = model.SelectedItem.OrderItem;
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToNext(orderItem.Order, orderItem.AsSequence(), model.AllKitchenProducts, kitchenScreenController, true);
			}

			public void SetPreviousStatus()
			{
				IKitchenOrderItemModel orderItem = model.SelectedItem.OrderItem;
				Controller.Controllers.GetKitchenStatusOperations().ChangeKitchenProductsStatusToPrevious(orderItem.Order, orderItem.AsSequence(), model.AllKitchenProducts, kitchenScreenController);
			}

			public void ScrollToIndex(int index)
			{
			}

			public void ScrollHome()
			{
				// Focuses the first focusable item of the first selected block; First() requires
				// that such an item exists.
				model.SelectItem(model.SelectedBlocks.First().Items.GetFocusableBlockItems().First());
			}
		}

		/// <summary>
		/// Used when nothing is selected, so every selection action is ignored; paging and the
		/// Insert and 0 keys still work through HandleKeyPress.
		/// </summary>
		private sealed class EmptySelectionState : ISelectionState
		{
			public void ScrollLeft()
			{
			}

			public void ScrollRight()
			{
			}

			public void ScrollUp()
			{
			}

			public void ScrollDown()
			{
			}

			public void Enter()
			{
			}

			public void Exit()
			{
			}

			public void OpenActionsDialog()
			{
			}

			public void ChangeStatus(Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus newStatus)
			{
			}

			public void SetNextStatus()
			{
			}

			public void SetPreviousStatus()
			{
			}

			public void ScrollToIndex(int index)
			{
			}

			public void ScrollHome()
			{
			}
		}

		#endregion SelectionStates

		#endregion Implementation
	}
}
