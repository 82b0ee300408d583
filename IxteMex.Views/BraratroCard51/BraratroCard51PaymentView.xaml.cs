using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard51PaymentView.xaml
	/// </summary>
	public partial class BraratroCard51PaymentView
	{
		/// <summary>
		/// Exact-sum button handler is attached directly in XAML.
		/// </summary>
		public BraratroCard51PaymentView()
		{
			InitializeComponent();
		}
	}
}
