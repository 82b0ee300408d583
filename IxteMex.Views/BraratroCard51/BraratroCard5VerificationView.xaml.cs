using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard5VerificationView.xaml
	/// </summary>
	public partial class BraratroCard5VerificationView
	{
		/// <summary>
		/// Send-code and verify handlers come from button styles.
		/// </summary>
		public BraratroCard5VerificationView()
		{
			InitializeComponent();
		}
	}
}
