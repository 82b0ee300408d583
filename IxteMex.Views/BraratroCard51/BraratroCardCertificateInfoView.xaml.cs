namespace IxteMex.Views.BraratroCard51
{
  /// <summary>
  /// Логика взаимодействия для BraratroCardCertificateInfoView.xaml
  /// </summary>
  public partial class BraratroCardCertificateInfoView
  {
    /// <summary>
    /// Only an Ok button is declared in XAML.
    /// </summary>
    public BraratroCardCertificateInfoView()
    {
      InitializeComponent();
    }
  }
}
