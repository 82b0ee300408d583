/*
 * Code-behind for the NULL-scales editing view; constructing it only builds its WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление для редактирования NULL-весов
    /// </summary>
    public sealed partial class HardwareNullScalesEditView
    {
        public HardwareNullScalesEditView()
        {
            // Named elements of the view can be used only after this call.
            InitializeComponent();
        }
    }
}
