using System;
using IxteMex.Common.MessageBox;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
    /// Модель для редактирования и выбора даты и времени
    /// </summary>
    public interface IDateTimeEditModel
    {
        /// <summary>
        /// Заголовок диалога
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Надпись на дополнительной кнопке в диалоге
        /// </summary>
        string AdditionalButtonCaption { get; }

        /// <summary>
        /// Выбранное значения
        /// </summary>
        DateTime Result { get; }

        /// <summary>
        /// Текст на кнопке Ok
        /// </summary>
        string OkButtonText { get; }

        /// <summary>
        /// Текст на кнопке Отменить
        /// </summary>
        string CancelButtonText { get; }

        /// <summary>
        /// Проверка введенньюх данных
        /// </summary>
        /// <returns>Вернёт <c>ValidationResult.OK</c> если данные корретны.</returns>
        ValidationResult Validate();

        /// <summary>
        /// Выбранной время
        /// </summary>
        DateTime Date { get; set; }

        /// <summary>
        /// Минимальной время, дальше которого некуда переходить
        /// </summary>
        DateTime MinDate { get; }

        /// <summary>
        /// Максимальное время, дальше которого некуда переходить
        /// </summary>
        DateTime MaxDate { get; }

        /// <summary>
        /// Можно ли перейти на предыдущей день.
        /// </summary>
        bool CanNavigateToPreviousDay { get; }

        /// <summary>
        /// Можно ли перейти на следующий день.
        /// </summary>
        bool CanNavigateToNextDay {get ; }
    }
}
