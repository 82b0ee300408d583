/*
 * Single-selection chooser that keeps no selection field and instead reads and writes the Selected
 * flag on each item.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.MVCFramework.ModelInterfaces.Chooser;

namespace IxteMex.Model.Chooser
{
    internal sealed class ChooserModel<TObj>: BaseChooserModel<TObj, IChooserModel<TObj>>, IChooserModel<TObj>
    {
        IChooserItemModel IChooserModel.SelectedItemUntyped { get { return SelectedItem; } set { SelectedItem = (IChooserItemModel<TObj>)value; } }

        public IChooserItemModel<TObj> SelectedItem
        {
            // This returns null when no item is flagged and throws if more than one item is
            // flagged.
            get { return Items.SingleOrDefault(i => i.Selected); }
            // Setting this clears every other item's flag, and assigning null deselects all of
            // them.
            set { Items.ForEach(i => i.Selected = i == value); }
        }
        
        protected override IChooserModel<TObj> Self
        {
            get { return this; }
        }

        public ChooserModel(IEnumerable<IChooserItemModel<TObj>> items): base(items)
        {
        }
    }
}
