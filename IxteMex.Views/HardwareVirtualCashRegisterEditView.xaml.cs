/*
 * Code-behind for the abstract cash register editing view, which only builds its WPF layout when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление для редактирования абстрактной кассы
    /// </summary>
    public sealed partial class HardwareVirtualCashRegisterEditView
    {
        public HardwareVirtualCashRegisterEditView()
        {
            // Named controls stay null until this call completes.
            InitializeComponent();
        }
    }
}
