using System;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers.Core
{
    /// <summary>
    /// Контроллер для контроля интерфейса поп-апа
    /// </summary>
    public abstract class PopupController : Controller
    {
        /// <summary>
        /// Popup shown by this controller; closing goes through it.
        /// </summary>
        private readonly IPopup control;

        /// <summary>
        /// Создает контроллер поп-апа
        /// </summary>
        /// <param name="control">Интерфейс поп-апа</param>
        protected PopupController(IPopup control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            this.control = control;
        }

        /// <summary>
        /// Закрытие поп-апа
        /// </summary>
        protected void ClosePopup()
        {
            // Closing without a result passes null.
            ClosePopup(null);
        }

        /// <summary>
        /// Закрытие поп-апа с результатом выборки
        /// </summary>
        /// <param name="result">Выбранный результат</param>
        protected void ClosePopup(object result)
        {
            control.Close(result);
        }
    }
}
