/*
 * Code-behind for the certificate activation view; its constructor only loads the content defined
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard5CertificateActivationView.xaml
	/// </summary>
	public partial class BraratroCard5CertificateActivationView
	{
		public BraratroCard5CertificateActivationView()
		{
			InitializeComponent();
		}
	}
}
