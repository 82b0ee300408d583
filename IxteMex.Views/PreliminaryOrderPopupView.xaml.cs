/*
 * Code-behind for the preliminary order popup; the constructor only loads the content defined in
 * XAML.
 */
using System.Windows;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class PreliminaryOrderPopupView
    {
        public PreliminaryOrderPopupView()
        {
            InitializeComponent();
        }
    }
}
