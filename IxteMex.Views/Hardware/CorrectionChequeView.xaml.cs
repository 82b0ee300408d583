/*
 * Code-behind that adds no logic; constructing it just builds the XAML-declared layout.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Hardware
{
  public partial class CorrectionChequeView : View
  {
    public CorrectionChequeView()
    {
      InitializeComponent();
    }
  }
}
