using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard5BindCertificateView.xaml
	/// </summary>
	public partial class BraratroCard5BindCertificateView
	{
		/// <summary>
		/// Ok is wired to OnBraratroCard5BindCertificateOk through its style.
		/// </summary>
		public BraratroCard5BindCertificateView()
		{
			InitializeComponent();
		}
	}
}
