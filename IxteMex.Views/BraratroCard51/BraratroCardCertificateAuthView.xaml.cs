using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCardCertificateAuthView.xaml
	/// </summary>
	public partial class BraratroCardCertificateAuthView
	{
		/// <summary>
		/// Shares the OnBraratroCard51AuthOk handler with the card-number view.
		/// </summary>
		public BraratroCardCertificateAuthView()
		{
			InitializeComponent();
		}
	}
}
