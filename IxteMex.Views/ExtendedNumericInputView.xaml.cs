/*
 * Code-behind with no logic of its own beyond loading the XAML markup.
 */
namespace IxteMex.Views {
  //Файл дизайна - ExtendedNumericInputView.xaml
  public sealed partial class ExtendedNumericInputView {
    public ExtendedNumericInputView() {
      InitializeComponent();
    }
  }
}
