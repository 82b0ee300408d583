using System.Windows;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Commands;
using IxteMex.Localization;

namespace IxteMex.Views.CurrentOrders
{
    /// <summary>
    /// App View for Closed Orders action.
    /// Логика взаимодействия для CurrentClosedOrdersView.xaml
    /// </summary>
    public sealed partial class CurrentClosedOrdersView
    {
        #region public Constructors

        // ReSharper disable once MemberCanBePrivate.Global
        public CurrentClosedOrdersView()
        {
            // Both closed-order templates share OnClosedOrderClick; loading the XAML wires search,
            // date and filter handlers that must exist here.
            InitializeComponent();
        }

        #endregion
    }
}
