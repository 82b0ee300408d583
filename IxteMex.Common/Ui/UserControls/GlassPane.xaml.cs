/*
 * Makes the pane's border background transparent when the cash server configuration turns 2D
 * effects off; otherwise the XAML background stays.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.Ui.UserControls {
    /// <summary>
    /// Interaction logic for GlassPane.xaml
    /// </summary>
    public sealed partial class GlassPane : UserControl {
        public GlassPane() {
            InitializeComponent();

            if (!ServiceFactory.Instance.Config.CashServerConfig.Use2DEffects) {
                border.Background = Brushes.Transparent;
            }
        }
    }
}
