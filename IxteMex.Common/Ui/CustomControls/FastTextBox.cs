using System.Windows.Controls;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// The text box of the front's edit views; code-behinds use it as a plain TextBox (Text, the
    /// selection and caret, Focus, Clear, ScrollToEnd).
    /// </summary>
    public class FastTextBox : TextBox
    {
    }
}
