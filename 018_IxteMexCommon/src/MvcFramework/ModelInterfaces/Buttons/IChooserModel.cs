/*
 * Single-selection button models: an untyped form holding the selected item, and a generic form
 * that types that item by TObj.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IChooserModel : IBaseButtonsModel
    {
        IButtonItemModel SelectedItemUntyped { get; set; }
    }

    public interface IChooserModel<TObj> : IBaseButtonsModel<TObj, IChooserModel<TObj>>, IChooserModel
    {
        IButtonItemModel<TObj> SelectedItem { get; set; }
    }
}
