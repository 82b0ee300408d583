/*
 * Code-behind for a screen view whose constructor loads its XAML-declared content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
	public sealed partial class WaitingToCourierDeliveriesScreenView
    {
        public WaitingToCourierDeliveriesScreenView()
        {
            InitializeComponent();
        }
    }
}
