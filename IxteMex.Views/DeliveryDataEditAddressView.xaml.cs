/*
 * Code-behind for a XAML view that adds two bindable dependency properties: IsEditable, defaulting
 * to true, and KeyboardToggle, a ToggleButton reference defaulting to null. Values go through the
 * dependency property system, so XAML bindings, styles and code all share them.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class DeliveryDataEditAddressView
    {
        /// <summary>
        /// Default true, so the view counts as editable until something sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(DeliveryDataEditAddressView), new PropertyMetadata(true));
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Stays null until a ToggleButton is assigned, so readers must allow for null.
        /// </summary>
        public static readonly DependencyProperty KeyboardToggleProperty =
            DependencyProperty.Register("KeyboardToggle", typeof(ToggleButton), typeof(DeliveryDataEditAddressView), new PropertyMetadata(null));
        public ToggleButton KeyboardToggle
        {
            get { return (ToggleButton)GetValue(KeyboardToggleProperty); }
            set { SetValue(KeyboardToggleProperty, value); }
        }

        public DeliveryDataEditAddressView()
        {
            InitializeComponent();
        }
    }
}
