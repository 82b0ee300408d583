/*
 * Builds the screen for entering the amount of a payout or cash deposit. It has a comment field
 * with its button, a numeric pad, a keyboard toggle, and cancel, confirm and exact-sum buttons.
 * InitializeComponent loads the markup once, and during that load Connect ties ids 1 to 8 to
 * fields. Only the confirm and exact-sum buttons get Click handlers here, OnPayInOutOk and
 * OnPayInOutExactSum.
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
    /// Представление экрана ввода суммы для выплат и вложений.
    /// </summary>
    public sealed partial class PayInOutView : View
    {
        #region Constructors

        /// <summary>
        /// Every field, and both click subscriptions, are set up during InitializeComponent.
        /// </summary>
        public PayInOutView()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region Components

    public sealed partial class PayInOutView :
        IComponentConnector
    {
        internal PayInOutView self;
        internal System.Windows.Controls.Button btnComment;
        internal System.Windows.Controls.TextBox txtComment;
        internal IxteMex.Common.Ui.CustomControls.Numpad.Numpad numSum;
        internal System.Windows.Controls.Primitives.ToggleButton chkKeyboard;
        internal System.Windows.Controls.Button btnCancel;
        internal System.Windows.Controls.Button btnDo;
        internal System.Windows.Controls.Button btnExactSum;
        /// <summary>
        /// Once true, the markup is not loaded again by a later InitializeComponent call.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The flag is set before Application.LoadComponent, so re-entry during the load returns at
        /// once. The URI must match this view's markup resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/IxteMex.Views;component/payinoutview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Each id is cast to its field's type, and a mismatch throws InvalidCastException. Ids
            // 1 to 6 only fill fields.
            switch (connectionId)
            {
                case 1:
                    this.self = ((PayInOutView)(target));
                    return;
                case 2:
                    this.btnComment = ((System.Windows.Controls.Button)(target));
                    return;
                case 3:
                    this.txtComment = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 4:
                    this.numSum = ((IxteMex.Common.Ui.CustomControls.Numpad.Numpad)(target));
                    return;
                case 5:
                    this.chkKeyboard = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    return;
                case 6:
                    this.btnCancel = ((System.Windows.Controls.Button)(target));
                    return;
                case 7:
                    // btnDo is stored in its field before the handler is attached to it, so the
                    // field and the subscribed button are one instance.
                    this.btnDo = ((System.Windows.Controls.Button)(target));
                    this.btnDo.Click += new System.Windows.RoutedEventHandler(OnPayInOutOk);
                    return;
                case 8:
                    // The exact-sum button is handled the same way: it is kept in its field and
                    // then subscribed to OnPayInOutExactSum.
                    this.btnExactSum = ((System.Windows.Controls.Button)(target));
                    this.btnExactSum.Click += new System.Windows.RoutedEventHandler(OnPayInOutExactSum);
                    return;
            }
            // Only an id outside 1 to 8 gets here. It sets the loaded flag, so InitializeComponent
            // will not load again.
            this._contentLoaded = true;
        }
    }
    #endregion
}
