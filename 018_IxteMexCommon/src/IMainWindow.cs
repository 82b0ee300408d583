using System.Windows.Controls;
using System.Windows.Input;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.UserControls;

namespace IxteMex.Common
{
    /// <summary>
    /// Main window surface that models reach through the controller, exposing its panels, glass
    /// panes, hotkey pause and re-raised KeyDown.
    /// </summary>
    public interface IMainWindow
    {
        //============================ Для доступа из моделей ============================

        /// <summary>
        /// Главная панель на главном окне.
        /// </summary>
        Panel MainPanel { get; }

        /// <summary>
        /// Главная Grid на главном окне.
        /// </summary>
        Grid MainGrid { get; }

        /// <summary>
        /// Панель затемнения с поддержкой Interactive-UI.
        /// </summary>
        GlassPane GlassPane { get; }

        /// <summary>
        /// Панель прозрачного затемнения с поддержкой Interactive-UI.
        /// </summary>
        GlassPane TransparentGlassPane { get; }

        /// <summary>
        /// Временно приостанавливает обработку горячих клавиш.
        /// Метод появился для того, чтобы при выборе "Выход из программы" не открывалось скрытое окно "Меню разработчика".
        /// </summary>
        System.IDisposable PauseHotkeys();

        /// <summary>
        /// Перевыброс события для обработки событий KeyDown в моделях.
        /// </summary>
        event KeyEventHandler KeyDown;

        /// <summary>
        /// Hands the main window the cooked-products model it should display.
        /// </summary>
        void SetCookedProductsModel(ICookedProductsModel cookedProducts);
    }
}
