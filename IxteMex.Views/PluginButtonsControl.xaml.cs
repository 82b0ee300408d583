/*
 * Code-behind for the plugin buttons control; it only loads its XAML.
 */
namespace IxteMex.Views
{
    public sealed partial class PluginButtonsControl
    {
        public PluginButtonsControl()
        {
            InitializeComponent();
        }
    }
}
