using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Resources
{
  /// <summary>
  /// Interaction logic for ClosedOrderDetailsDictionary.xaml
  /// </summary>
  public partial class ClosedOrderDetailsDictionary : BaseResourceDictionary
  {
  }
}
