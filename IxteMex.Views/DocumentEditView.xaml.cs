/*
 * Code-behind that only loads the view's XAML markup on construction.
 */
namespace IxteMex.Views {
  //Файл дизайна - DocumentEditView.xaml
  public sealed partial class DocumentEditView {
    public DocumentEditView() {
      InitializeComponent();
    }
  }
}
