/*
 * Code-behind whose only job is loading the paired XAML layout on construction.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Egais
{
  public sealed partial class EgaisIncomingInvoiceEditView : View
  {
    public EgaisIncomingInvoiceEditView()
    {
      InitializeComponent();
    }
  }
}
