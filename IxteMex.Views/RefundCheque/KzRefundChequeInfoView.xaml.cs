/*
 * Code-behind for a WPF view on the framework's View base class that loads its XAML; the class is
 * not sealed, so subclasses may extend it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxteMex.Views.RefundCheque
{
    /// <summary>
    /// Interaction logic for KzRefundChequeInfoView.xaml
    /// </summary>
    public partial class KzRefundChequeInfoView : IxteMex.Common.Ui.MvcFramework.View
    {
        public KzRefundChequeInfoView()
        {
            InitializeComponent();
        }
    }
}
