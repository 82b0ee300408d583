/*
 * Code-behind whose constructor just loads the XAML markup for this view.
 */
namespace IxteMex.Views
{
  //Файл дизайна - EInvoiceEditView.xaml
  public sealed partial class EInvoiceEditView
  {
    public EInvoiceEditView()
    {
      InitializeComponent();
    }
  }
}
