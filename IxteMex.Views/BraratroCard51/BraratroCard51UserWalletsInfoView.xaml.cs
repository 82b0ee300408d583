/*
 * Code-behind for the wallets info view; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard51UserWalletsInfoView.xaml
	/// </summary>
	public partial class BraratroCard51UserWalletsInfoView
	{
		public BraratroCard51UserWalletsInfoView()
		{
			InitializeComponent();
		}
	}
}
