/*
 * Code-behind for the cash drawer management view, limited to building its WPF layout.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для ManageCashDrawersView.xaml
    /// </summary>
    public sealed partial class ManageCashDrawersView
    {
        public ManageCashDrawersView()
        {
            // Named controls become available only once this returns.
            InitializeComponent();
        }
    }
}
