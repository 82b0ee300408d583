/*
 * Code-behind for a card reader configuration view, which only initializes its components.
 */
namespace IxteMex.Views {
    using Localization.Resources;
    using IxteMex.Common.Ui.MvcFramework;
  public sealed partial class CardReaderConfigurationView : View {
    public CardReaderConfigurationView() {
      InitializeComponent();
    }

  }
}
