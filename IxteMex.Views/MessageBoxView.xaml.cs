namespace IxteMex.Views
{
    using System.Windows.Controls;
    using IxteMex.Common.Ui.MvcFramework;

    /// <summary>
    /// Окно сообщения, может содержать набор кнопок (1..3)
    /// </summary>
    public sealed partial class MessageBoxView : View
    {
        /// <summary>
        /// Окно сообщения
        /// </summary>
        public MessageBoxView()
        {
            // Left, middle and right buttons always exist after this call. Showing only one or two
            // of them is left to whoever uses the view.
            InitializeComponent();
        }
    }
}
