/*
 * Code-behind that loads its markup and holds a boolean dependency property on the view, which
 * outside code can set only through Init.
 */
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class CustomerAdditionalInfoView : View
    {
        public CustomerAdditionalInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Until Init runs, the property keeps whatever default the helper registration gives it.
        /// </summary>
        public void Init(bool useTextBoxToEditEmails)
        {
            UseTextBoxToEditEmails = useTextBoxToEditEmails;
        }

        /// <summary>
        /// The CLR wrapper is private, so the public registration field below is the only other
        /// route to the value.
        /// </summary>
        private bool UseTextBoxToEditEmails
        {
            get { return (bool)GetValue(UseTextBoxToEditEmailsProperty); }
            set { SetValue(UseTextBoxToEditEmailsProperty, value); }
        }
        /// <summary>
        /// The helper takes the wrapper property as a lambda instead of a name string.
        /// </summary>
        public static readonly DependencyProperty UseTextBoxToEditEmailsProperty = DependencyPropertyHelper<CustomerAdditionalInfoView>.Register(v => v.UseTextBoxToEditEmails);
    }
}
