/*
 * Code-behind for the view showing an invoice's status, holding only a constructor.
 */
using System.Windows;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Commands;
using IxteMex.Localization;

namespace IxteMex.Views.Egais
{
    /// <summary>
    /// Информация о статусе накладной.
    /// </summary>
    public sealed partial class EgaisInvoiceStatusInfoView
    {
        #region public Constructors

        public EgaisInvoiceStatusInfoView()
        {
            // Loads the content declared in the paired XAML markup.
            InitializeComponent();
        }

        #endregion
    }
}
