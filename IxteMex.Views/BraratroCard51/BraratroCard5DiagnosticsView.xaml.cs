using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard5DiagnosticsView.xaml
	/// </summary>
	public partial class BraratroCard5DiagnosticsView
	{
		/// <summary>
		/// Layout is an empty grid declared in XAML.
		/// </summary>
		public BraratroCard5DiagnosticsView()
		{
			InitializeComponent();
		}
	}
}
