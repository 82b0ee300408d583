using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис статус-бара (шарик справа от кнопки Меню).
    /// </summary>
    public interface IStatusBarService
    {
        /// <summary>
        /// Регистрирует сообщения для статус-бара
        /// </summary>
        /// <param name="rank">Порядок элемента в статус-баре</param>
        /// <param name="widthRate">Предпочтительный коэффициент ширины</param>
        IStatusBarItem RegisterStatusBar(byte rank = 255, double widthRate = 1.0);

        /// <summary>
        /// Уведомляет о изменении состояний статус-бара
        /// </summary>
        IObservable<IReadOnlyCollection<StatusBarItemState>> Changes { get; }
    }
}
