/*
 * Code-behind for the incoming alcohol invoice list view, holding only a constructor.
 */
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Commands;
using IxteMex.Localization;

namespace IxteMex.Views.Egais
{
    /// <summary>
    /// Список накладных поступившей алкогольной продукции.
    /// </summary>
    public sealed partial class EgaisIncomingInvoicesScreenView
    {
        #region public Constructors

        public EgaisIncomingInvoicesScreenView()
        {
            // Builds the elements declared in the XAML; named elements are null until this runs.
            InitializeComponent();
        }
        #endregion
    }
}
