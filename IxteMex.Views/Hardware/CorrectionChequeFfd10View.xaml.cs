/*
 * Code-behind for a View whose constructor only loads its matching XAML markup.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views.Hardware
{
  public partial class CorrectionChequeFfd10View : View
  {
    public CorrectionChequeFfd10View()
    {
      InitializeComponent();
    }
  }
}
