/*
 * Lets the user pick one item from a list of buttons, with a Cancel close button whose result is
 * None. The selection is not stored separately: it is read from and written to each item's
 * Selected flag.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Buttons
{
	internal sealed class ChooserModel<TObj> : BaseButtonsModel<TObj, IChooserModel<TObj>>, IChooserModel<TObj>
	{
		#region Implementation of IChooserModel

		IButtonItemModel IChooserModel.SelectedItemUntyped
		{
			get { return SelectedItem; }
			set { SelectedItem = (IButtonItemModel< TObj >)value; }
		}

		public int SelectedIndex
		{
			// SingleOrDefault throws if more than one item is Selected. With none selected,
			// IndexOf(null) returns -1.
			get { return Items.IndexOf( Items.SingleOrDefault( i => i.Selected ) ); }
			set
			{
				// An index outside 0 to Count-1, such as -1, clears every item.
				for ( var i = 0; i < Items.Count; i++ )
				{
					Items[ i ].Selected = i == value;
				}
			}
		}

		public IButtonItemModel< TObj > SelectedItem
		{
			get { return Items.SingleOrDefault( i => i.Selected ); }
			set
			{
				// Items are compared by reference. A value not in the list, or null, clears every
				// item.
				Items.ForEach( i => i.Selected = i == value );
			}
		}

		protected override IChooserModel< TObj > Self => this;

		public override string CloseButtonTextDefault => CommonUILocalResources.CANCEL;

		public override DialogResult CloseButtonResult => DialogResult.None;

		#endregion

		#region Constructors

		public ChooserModel( IEnumerable< IButtonItemModel< TObj > > items ) : base( items )
		{
		}

		#endregion
	}
}
