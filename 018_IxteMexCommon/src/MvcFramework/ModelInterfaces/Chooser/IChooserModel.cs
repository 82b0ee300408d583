/*
 * Defines single-selection choosers: the non-generic form holds the selected item untyped, and the
 * generic form holds it typed.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Chooser
{
    public interface IChooserModel : IBaseChooserModel
    {
        IChooserItemModel SelectedItemUntyped { get; set; }
    }

    public interface IChooserModel<TObj> : IBaseChooserModel<TObj, IChooserModel<TObj>>, IChooserModel
    {
        IChooserItemModel<TObj> SelectedItem { get; set; }
    }
}
