using System.Windows;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Commands;
using IxteMex.Localization;

namespace IxteMex.Views.Egais
{
    /// <summary>
    /// App View for Egais incoming invoice items edit action.
    /// Логика взаимодействия для EgaisIncomingInvoiceItemEditView.xaml
    /// </summary>
    public sealed partial class EgaisIncomingInvoiceItemEditView
    {
        #region public Constructors

        /// <summary>
        /// Handlers named in the XAML, such as OnEgaisIncomingInvoiceItemSave, must exist on this
        /// partial class or the markup will not compile.
        /// </summary>
        public EgaisIncomingInvoiceItemEditView()
        {
            // Builds the named controls; touching lstMarks or btnSave before this call finds them
            // null.
            InitializeComponent();
        }

        #endregion
    }
}
