using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.BraratroCard51
{
	/// <summary>
	/// Логика взаимодействия для BraratroCard51AuthView.xaml
	/// </summary>
	public partial class BraratroCard51AuthView
	{
        /// <summary>
        /// Numpad and buttons are declared in XAML; Ok is wired through its style.
        /// </summary>
        public BraratroCard51AuthView()
		{
            InitializeComponent();
		}
	}
}
