/*
 * Loads the view's XAML layout when constructed; Init then shows or collapses the additional-order
 * button and returns the view itself.
 */
using System;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class GuestCountView
    {
        public GuestCountView()
        {
            InitializeComponent();
        }

        public View Init(Boolean additionalGuestPossible)
        {
            // Collapsed rather than Hidden, so the button takes no layout space when false.
            btnAdditionalOrder.Visibility = additionalGuestPossible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            return this;
        }
    }
}
