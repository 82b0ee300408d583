/*
 * Code-behind that loads its markup and exposes two dependency properties, a toggle button
 * reference and a boolean, which markup or owning code can set and bind to.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class CustomerBaseInfoEditView : View
    {
        public CustomerBaseInfoEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered by string name, which has to match the wrapper property below; the null
        /// default means no toggle is attached until one is set.
        /// </summary>
        public static readonly DependencyProperty KeyboardToggleProperty = DependencyProperty.Register
            (
                "KeyboardToggle",
                typeof(ToggleButton),
                typeof(CustomerBaseInfoEditView),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// The getter casts the stored object, so a null default comes back as a null ToggleButton.
        /// </summary>
        public ToggleButton KeyboardToggle
        {
            get { return (ToggleButton)GetValue(KeyboardToggleProperty); }
            set { SetValue(KeyboardToggleProperty, value); }
        }

        /// <summary>
        /// Unlike the same-named flag in the additional-info view, this wrapper is public, so
        /// callers set it directly.
        /// </summary>
        public bool UseTextBoxToEditEmails
        {
            get { return (bool)GetValue(UseTextBoxToEditEmailsProperty); }
            set { SetValue(UseTextBoxToEditEmailsProperty, value); }
        }
        public static readonly DependencyProperty UseTextBoxToEditEmailsProperty = DependencyPropertyHelper<CustomerBaseInfoEditView>.Register(v => v.UseTextBoxToEditEmails);
    }
}
