/*
 * Code-behind for an alerts view. The constructor only loads the markup-defined layout, so all
 * other behavior comes from the XAML and its bound model.
 */
#region

using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using FrameworkElement = System.Windows.FrameworkElement;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using Point = System.Windows.Point;
using UIElement = System.Windows.UIElement;

#endregion

namespace IxteMex.Views {
    public sealed partial class AlertsView {
        public AlertsView() {
            InitializeComponent();
        }
    }
}
