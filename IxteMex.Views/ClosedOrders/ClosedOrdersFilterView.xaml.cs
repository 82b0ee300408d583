/*
 * Code-behind for the closed-orders filter view; the constructor only loads the XAML-defined
 * layout via InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Views.ClosedOrders {
    /// <summary>
    /// Логика взаимодействия для ClosedOrdersFilterView.xaml
    /// </summary>
    public partial class ClosedOrdersFilterView : View {
        public ClosedOrdersFilterView() {
            InitializeComponent();
        }
    }
}
