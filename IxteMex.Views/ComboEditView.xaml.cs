using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for ComboEditView.xaml
    /// </summary>
    public sealed partial class ComboEditView : View
    {
        /// <summary>
        /// InitializeComponent builds the combo steps list and buttons; named fields stay null
        /// until it runs.
        /// </summary>
        public ComboEditView()
        {
            InitializeComponent();
        }
    }
}
