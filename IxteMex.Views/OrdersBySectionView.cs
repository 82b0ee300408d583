/*
 * Builds the screen that shows tables split by hall section. It loads the markup once and ties its
 * named elements to fields. During Application.LoadComponent, WPF calls Connect with ids 1 to 13.
 * The view implements only IComponentConnector, so every binding and event hookup it makes happens
 * in that one switch. This includes id 5, a back button that is wired to OnGoBack but kept in no
 * field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxteMex.Common.Ui.MvcFramework;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;

namespace IxteMex.Views
{
    #region Partial classes

    /// <summary>
    /// Представление экрана отображения столов, разделeнных по секциям (разделам зала).
    /// </summary>
    public sealed partial class OrdersBySectionView : View
    {
        /// <summary>
        /// InitializeComponent has to run here; until it does, schemaView and every button field
        /// are null.
        /// </summary>
        public OrdersBySectionView()
        {
            InitializeComponent();
        }
    }
    #endregion

    #region Components

    public sealed partial class OrdersBySectionView :
        IComponentConnector
    {
        internal System.Windows.Controls.Button tapiCallsInfo;
        internal System.Windows.Controls.Button btnGoToDeliveries;
        internal System.Windows.Controls.Button btnAdditional;
        internal System.Windows.Controls.Button btnLock;
        internal System.Windows.Controls.Button btnColorTable;
        internal System.Windows.Controls.Button btnTabsByWaiters;
        internal System.Windows.Controls.Button btnSectionSchema;
        internal System.Windows.Controls.Button btnAllTables;
        internal System.Windows.Controls.Button btnByWaiters;
        internal System.Windows.Controls.Button btnFastCheque;
        internal System.Windows.Controls.Button btnBanquetsReserves;
        /// <summary>
        /// Nested section-schema view supplied by markup id 13. It stays null until that element is
        /// connected.
        /// </summary>
        internal SectionSchemaView schemaView;
        /// <summary>
        /// Once true, InitializeComponent returns at once, so the markup is never loaded twice.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The flag is set before the load starts, so a nested call during the load returns
        /// immediately. The URI must point at this view's markup resource.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/IxteMex.Views;component/ordersbysectionview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "9.0.17.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Every id from 1 to 13 maps straight to a field, except id 5. A target whose type
            // does not match its cast throws InvalidCastException.
            switch (connectionId)
            {
                case 1:
                    this.tapiCallsInfo = ((System.Windows.Controls.Button)(target));
                    return;
                case 2:
                    this.btnGoToDeliveries = ((System.Windows.Controls.Button)(target));
                    return;
                case 3:
                    this.btnAdditional = ((System.Windows.Controls.Button)(target));
                    return;
                case 4:
                    this.btnLock = ((System.Windows.Controls.Button)(target));
                    return;
                // Id 5 keeps no reference to its button. Only the Click subscription to OnGoBack
                // is made, so no field of this class can reach that button.
                case 5:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(OnGoBack);
                    return;
                case 6:
                    this.btnColorTable = ((System.Windows.Controls.Button)(target));
                    return;
                case 7:
                    this.btnTabsByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 8:
                    this.btnSectionSchema = ((System.Windows.Controls.Button)(target));
                    return;
                case 9:
                    this.btnAllTables = ((System.Windows.Controls.Button)(target));
                    return;
                case 10:
                    this.btnByWaiters = ((System.Windows.Controls.Button)(target));
                    return;
                case 11:
                    this.btnFastCheque = ((System.Windows.Controls.Button)(target));
                    return;
                case 12:
                    this.btnBanquetsReserves = ((System.Windows.Controls.Button)(target));
                    return;
                case 13:
                    this.schemaView = ((SectionSchemaView)(target));
                    return;
            }
            // Only an unknown id reaches this line. It marks the content as loaded, which makes
            // later InitializeComponent calls return early.
            this._contentLoaded = true;
        }
    }
    #endregion
}
