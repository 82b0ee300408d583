/*
 * Code-behind for a WPF view that drives two scroll viewers declared in its XAML from the
 * keyboard. Up/Down and numpad 8/2 step the items list one line. PageUp/PageDown, Left/Right and
 * numpad 9/3 step the info text one line. Reset puts both back at the top.
 */
using System.Windows.Input;

namespace IxteMex.Views.ProductAssemblyChart
{
    /// <summary>
    /// Interaction logic for ProductAssemblyChartView.xaml
    /// </summary>
    public sealed partial class ProductAssemblyChartView : Common.Ui.MvcFramework.View
    {
        public ProductAssemblyChartView()
        {
            InitializeComponent();
            KeyDown += ProductAssemblyChart_KeyDown;
        }

        private void ProductAssemblyChart_KeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Key.Up:
                case Key.NumPad8:
                    itemsScrollViewer.LineUp();
                    // Each scrolling key is marked handled so that later handlers on the bubbling
                    // KeyDown route skip it and do not act on the same press.
                    keyEventArgs.Handled = true;
                    break;
                case Key.Down:
                case Key.NumPad2:
                    itemsScrollViewer.LineDown();
                    keyEventArgs.Handled = true;
                    break;
                case Key.PageUp:
                case Key.Left:
                case Key.NumPad9:
                    infoTextScrollViewer.LineUp();
                    keyEventArgs.Handled = true;
                    break;
                case Key.PageDown:
                case Key.Right:
                case Key.NumPad3:
                    infoTextScrollViewer.LineDown();
                    keyEventArgs.Handled = true;
                    break;
                // Home and End match a case but do nothing and stay unhandled, so they keep
                // bubbling like any unmatched key.
                case Key.Home:
                case Key.End:
                    break;
            }
        }

        public void Reset()
        {
            infoTextScrollViewer.ScrollToHome();
            itemsScrollViewer.ScrollToHome();
        }
    }
}
