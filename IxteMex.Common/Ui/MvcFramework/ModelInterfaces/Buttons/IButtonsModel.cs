using System.Windows.Controls.Primitives;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons
{
    /// <summary>
    /// A button dialog over existing WPF buttons: each item shows and follows its source button.
    /// </summary>
    public interface IButtonsModel : IBaseButtonsModel<ButtonBase, IButtonsModel>
    {
    }
}
