/*
 * Toggle button item: adds a settable checked state to the base button item contract.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    public interface IToggleButtonItemModel : IButtonItemBaseModel
    {
        bool IsChecked { get; set; }
    }
}
