/*
 * Code-behind for a XAML view with the same two dependency properties as
 * DeliveryDataEditAddressView: IsEditable defaulting to true and KeyboardToggle defaulting to
 * null. Both are registered with this class as owner, so they are separate from that view's
 * properties, and the shared names do not collide.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class DeliveryDataEditAddressViewRuDaData
    {
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(DeliveryDataEditAddressViewRuDaData), new PropertyMetadata(true));
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Stays null until a ToggleButton is assigned.
        /// </summary>
        public static readonly DependencyProperty KeyboardToggleProperty =
            DependencyProperty.Register("KeyboardToggle", typeof(ToggleButton), typeof(DeliveryDataEditAddressViewRuDaData), new PropertyMetadata(null));
        public ToggleButton KeyboardToggle
        {
            get { return (ToggleButton)GetValue(KeyboardToggleProperty); }
            set { SetValue(KeyboardToggleProperty, value); }
        }

        public DeliveryDataEditAddressViewRuDaData()
        {
            InitializeComponent();
        }
    }
}
