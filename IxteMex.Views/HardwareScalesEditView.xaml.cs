/*
 * Code-behind for the scales editing view; constructing it just builds the WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление для редактирования весов
    /// </summary>
    public sealed partial class HardwareScalesEditView
    {
        public HardwareScalesEditView()
        {
            // Must run before any named control of the view is touched.
            InitializeComponent();
        }
    }
}
