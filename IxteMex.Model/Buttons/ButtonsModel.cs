/*
 * Adapts existing WPF buttons into a buttons dialog whose close button returns Cancel. The dialog
 * starts with no items. Each AddBoundButton call wraps a button in an item whose label and enabled
 * state follow the button through one-way bindings, and so does the checked state for toggle
 * buttons. Changes on the real button appear in the dialog, but changes on the item do not flow
 * back.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Buttons
{
	internal sealed class ButtonsModel : BaseButtonsModel< ButtonBase, IButtonsModel >, IButtonsModel
	{
		#region Constructors

		public ButtonsModel() : base( new ButtonItemModel< ButtonBase >[] { } )
		{
		}

		#endregion

		#region Properties

		protected override IButtonsModel Self => this;

		public override string CloseButtonTextDefault => CommonUILocalResources.Close;

		public override DialogResult CloseButtonResult => DialogResult.Cancel;

		#endregion

		#region Public methods

		public void AddBoundButton( ButtonBase button )
		{
			Items.Add( CreateAndBindButtonItemModel( button ) );
		}

		#endregion

		#region Private methods

		private static void SetBinding( ButtonItemModel< ButtonBase > model, DependencyProperty dp, string path )
		{
			// The source is model.Object, so Object must already be set when this runs.
			// CreateAndBindButtonItemModel sets it in the initializer before any binding.
			var binding = new Binding( path ) { Source = model.Object, Mode = BindingMode.OneWay };
			BindingOperations.SetBinding( model, dp, binding );
		}

		private static IButtonItemModel< ButtonBase > CreateAndBindButtonItemModel( ButtonBase button )
		{
			var item = new ButtonItemModel< ButtonBase > { Object = button };
			SetBinding( item, ButtonItemModel< ButtonBase >.NameProperty, "Content" );
			SetBinding( item, ButtonItemModel< ButtonBase >.EnabledProperty, "IsEnabled" );
			// Only toggle buttons expose IsChecked. Plain buttons leave Selected at its default.
			if ( button is ToggleButton )
			{
				SetBinding( item, ButtonItemModel< ButtonBase >.SelectedProperty, "IsChecked" );
			}
			return item;
		}

		#endregion
	}
}
