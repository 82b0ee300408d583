/*
 * Code-behind for the list info view; its constructor just loads the XAML layout.
 */
using System.Windows;
using System.Windows.Media.Animation;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class ListInfoView
    {
        /// <summary>
        /// Конструктор вью
        /// </summary>
        public ListInfoView()
        {
            InitializeComponent();
        }
    }
}
