using System.Windows;
using System.Windows.Media.Animation;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    /// <summary>
    /// Интерфейс с состоянием инициализации приложения
    /// </summary>
    public sealed partial class LoadingScreenView
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public LoadingScreenView()
        {
            // The cancel handler in XAML is defined in another partial part of the class.
            InitializeComponent();
        }
    }
}
