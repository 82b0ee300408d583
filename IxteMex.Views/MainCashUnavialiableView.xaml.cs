using System.Windows;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление попапа некоректной работы главной кассы.
    /// </summary>
    public sealed partial class MainCashUnavialiableView
    {
        /// <summary>
        /// Конструктор окна
        /// </summary>
        public MainCashUnavialiableView()
        {
            // Builds the popup; its shutdown button handler is defined in another partial part.
            InitializeComponent();
        }
    }
}
