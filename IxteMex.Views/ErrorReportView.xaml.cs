/*
 * View subclass code-behind; the constructor does nothing beyond loading the XAML markup.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
  public partial class ErrorReportView : View
  {
    public ErrorReportView()
    {
      InitializeComponent();
    }
  }
}
