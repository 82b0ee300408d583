/*
 * Code-behind for a View subclass whose constructor only loads its XAML.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
  public partial class EgaisMarkUnsealView : View
  {
    public EgaisMarkUnsealView()
    {
      InitializeComponent();
    }
  }
}
