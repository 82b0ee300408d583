/*
 * Builds the customer data entry screen. InitializeComponent loads its markup once, and during
 * that load Connect receives ids 1 to 4. Id 3 both keeps the customer button in a field and routes
 * its Click to OnShowOrganizations. Id 4 routes a button's Click to OnSaveCustomerAndContinue
 * without keeping that button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    #region Partial classes

    /// <summary>
    /// Представление экрана ввода данных заказчика.
    /// </summary>
    public sealed partial class OrganizationDetailsEditView : View
    {
        #region Constructors

        /// <summary>
        /// The fields and both click subscriptions exist only after InitializeComponent has loaded
        /// the markup.
        /// </summary>
        public OrganizationDetailsEditView()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region Components

    public sealed partial class OrganizationDetailsEditView :
        IComponentConnector
    {
        internal OrganizationDetailsEditView self;
        internal System.Windows.Controls.Primitives.ToggleButton chkKeyboard;
        internal System.Windows.Controls.Button btnCustomers;
        /// <summary>
        /// Once true, InitializeComponent returns without loading the markup again.
        /// </summary>
        private bool _contentLoaded;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/IxteMex.Views;component/organizationdetailseditview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // A target whose type does not match its case's cast throws InvalidCastException. An
            // unknown id falls through to set the loaded flag.
            switch (connectionId)
            {
                case 1:
                    this.self = ((OrganizationDetailsEditView)(target));
                    return;
                case 2:
                    this.chkKeyboard = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    return;
                case 3:
                    this.btnCustomers = ((System.Windows.Controls.Button)(target));
                    // The handler is attached through the field just assigned, so the field and
                    // the subscribed button are the same instance.
                    this.btnCustomers.Click += new System.Windows.RoutedEventHandler(OnShowOrganizations);
                    return;
                // This button is reachable only through its Click subscription, because no field
                // stores it.
                case 4:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(OnSaveCustomerAndContinue);
                    return;
            }
            this._contentLoaded = true;
        }
    }
    #endregion
}
