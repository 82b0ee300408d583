/*
 * Holds the shared state of a dialog that shows a grid of buttons: a title, help content, a close
 * button and an observable list of button items. The constructor copies the given items into Items
 * and wraps that same list in a scrolling proxy, which is disposed with the model. Subclasses
 * supply the close button's default text and result, and return themselves through Self so that
 * AddItem calls can be chained.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;

namespace IxteMex.Model.Buttons
{
	internal abstract class BaseButtonsModel< TObj, TSelf > : DisposableModelBase< BaseButtonsModel< TObj, TSelf > >,
		IBaseButtonsModel< TObj, TSelf >
		where TSelf : IBaseButtonsModel< TObj, TSelf >
	{
		#region Properties

		protected abstract TSelf Self { get; }

		public int ColumnsCount { get; set; } = 3;

		public abstract string CloseButtonTextDefault { get; }

		public abstract DialogResult CloseButtonResult { get; }

		#endregion

		#region Constructors

		protected BaseButtonsModel( [NotNull] IEnumerable< IButtonItemModel< TObj > > items )
		{
			if ( items == null )
				throw new ArgumentNullException( nameof( items ) );

			Items = new ObservableCollectionEx< IButtonItemModel< TObj > >( items );
			ItemsProxy = AddDisposable( ScrollProxyList< IButtonItemModel< TObj > >.Create( Items, true ) );
			// CloseButtonTextDefault is abstract and is read here, in the base constructor. An
			// override must not rely on fields that the subclass constructor has not yet set.
			CloseButtonText = CloseButtonTextDefault;
		}

		#endregion

		#region Implementation of IBaseButtonsModel

		public ObservableCollectionEx< IButtonItemModel< TObj > > Items { get; }
		public IScrollProxyList ItemsProxy { get; }

		IReadOnlyList< IButtonItemModel > IBaseButtonsModel.ItemsUntyped => Items;

		public object HelpMessage { get; set; }

		public string Title { get; set; }

		public string CloseButtonText { get; set; }

		public TSelf AddItem( TObj obj, Action act = null, bool enabled = true, string name = null, bool isChecked = false )
		{
			Items.Add(
				new ButtonItemModel< TObj >
				{
					Object = obj,
					Name = name ?? obj.ToString(),
					Action = act,
					Enabled = enabled,
					Selected = isChecked
				} );
			return Self;
		}

		#endregion
	}
}
