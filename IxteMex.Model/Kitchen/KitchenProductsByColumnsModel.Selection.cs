/*
 * Keeps the kitchen block selection in step with the current columns. UpdateSelection tries these
 * in order: reset when there are no blocks, take the first block's group when nothing is selected,
 * reselect the item with the same order-item id, then pick a block by the remembered column and
 * vertical offset. ResetSelection selects the first block's group or clears the selection.
 */
using System;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel, IKitchenProductsByColumnsModel
    {
        private void UpdateSelection()
        {
            // Both methods treat no columns, or a first column without blocks, as nothing to
            // select.
            if (Columns.Count == 0 || !Columns.First().Blocks.Any())
            {
                ResetSelection();
                return;
            }

            if (SelectedBlocks.IsEmpty())
            {
                SelectBlocks(GetKitchenBlocks(Columns.First().Blocks.First()));
                return;
            }

            if (SelectedItem != null)
            {
                // Matching on OrderItem.Id lets a new item model instance for the same order item
                // be found.
                var itemModelByIdentity = (from item in Columns.SelectMany(column => column.Blocks)
                                                               .SelectMany(block => block.Items.GetFocusableBlockItems())
                                           where item.OrderItem.Id == SelectedItem.OrderItem.Id
                                           select item).FirstOrDefault();
                if (itemModelByIdentity != null)
                {
                    SelectItem(itemModelByIdentity);
                    return;
                }
            }

            var isSelectedColumnExists = SelectedColumnIndex < Columns.Count;

            // When the remembered column index is past the end, the last column and its last block
            // are used.
            var selectedColumn = isSelectedColumnExists ? Columns[SelectedColumnIndex] : Columns.Last();

            var blockModelByOffset = isSelectedColumnExists 
                ? selectedColumn.Blocks.Last(block => selectedColumn.GetVerticalOffset(block) <= SelectedBlockVerticalOffset) 
                : selectedColumn.Blocks.Last();

            var blocksInCalculatedSelection =  GetKitchenBlocks(blockModelByOffset);

            if (blocksInCalculatedSelection.Any())
            {
                SelectBlocks(blocksInCalculatedSelection);
            }
            else
            {
                // An empty group falls back to the first column's first block.
                SelectBlocks(GetKitchenBlocks(Columns.First().Blocks.First()));
            }
        }

        public override void ResetSelection()
        {
            if (Columns.Count != 0 && Columns.First().Blocks.Any())
            {
                var calculatedSelection = GetKitchenBlocks(Columns.First().Blocks.First());

                if (!calculatedSelection.IsEmpty())
                {
                    SelectBlocks(calculatedSelection);

                    return;
                }
            }

            SelectedItem = null;
            SelectedBlocks = Array.Empty<IKitchenBlock>();
            // -1 marks that no column is selected.
            SelectedColumnIndex = -1;
        }
    }
}
