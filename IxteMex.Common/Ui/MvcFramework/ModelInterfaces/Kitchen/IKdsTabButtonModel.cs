/*
 * A tab button model with a display name and a settable checked state.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKdsTabButtonModel
    {
        string DisplayName { get; }

        bool IsChecked { get; set; }
    }
}
