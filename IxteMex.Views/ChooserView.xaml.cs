/*
 * Code-behind whose constructor builds the elements declared in the view's paired XAML markup.
 */
namespace IxteMex.Views
{
    public sealed partial class ChooserView
    {
        public ChooserView()
        {
            InitializeComponent();
        }
    }
}
