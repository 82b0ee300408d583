/*
 * Code-behind for the hardware setup view; its constructor does nothing beyond building the WPF
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление по настройке оборудования
    /// </summary>
    public sealed partial class HardwareSetupView
    {
        public HardwareSetupView()
        {
            // Loads the layout and connects named elements, so it must come first.
            InitializeComponent();
        }
    }
}
