namespace IxteMex.Views
{
    using System.Windows.Controls;
    using IxteMex.Common.Ui.MvcFramework;

    /// <summary>
    /// Окно "Перенести в другой счет"
    /// </summary>
    public sealed partial class MoveDishesToAnotherGuestView : View
    {
        /// <summary>
        /// Окно "Перенести в другой счет"
        /// </summary>
        public MoveDishesToAnotherGuestView()
        {
            // InitializeComponent creates both guest lists and the move buttons between them.
            InitializeComponent();
        }
    }
}
