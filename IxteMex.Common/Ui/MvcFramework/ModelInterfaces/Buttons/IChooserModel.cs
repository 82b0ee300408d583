/*
 * Defines a single-choice button list whose selection can be read or set by typed item, untyped
 * item or index.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons
{
	public interface IChooserModel<TObj> : IBaseButtonsModel<TObj, IChooserModel<TObj>>, IChooserModel
	{
		IButtonItemModel<TObj> SelectedItem { get; set; }
	}
	
	public interface IChooserModel : IBaseButtonsModel
	{
		IButtonItemModel SelectedItemUntyped { get; set; }

		int SelectedIndex { get; set; }
	}
}
