using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Представляет итог печати внутреннего счета
    /// </summary>
    public sealed class ServicePrintResult
    {
        /// <summary>
        /// Тип результата печати внутреннего счета
        /// </summary>
        public ServicePrintResultType ResultType { get; private set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Отобразить сообщение об ошибке
        /// </summary>
        public bool ShowError { get; private set; }

        /// <summary>
        /// The constructor is private so results come only from the three factory methods;
        /// ResultType never changes after creation, and ErrorMessage stays null and ShowError false
        /// for Success and Empty.
        /// </summary>
        private ServicePrintResult(ServicePrintResultType resultType)
        {
            ResultType = resultType;
        }

        /// <summary>
        /// Создает результат печати внутреннего счета, при котором печать
        /// успешно завершилась
        /// </summary>
        /// <returns>Результат печати внутреннего счета</returns>
        public static ServicePrintResult Success()
        {
            // Each call returns a new instance, so results are compared by ResultType, not by
            // reference.
            return new ServicePrintResult(ServicePrintResultType.Success);
        }

        /// <summary>
        /// Создает результат печати внутреннего счета, при котором нет блюд и услуг
        /// для печати
        /// </summary>
        /// <returns>Результат печати внутреннего счета</returns>
        public static ServicePrintResult Empty()
        {
            return new ServicePrintResult(ServicePrintResultType.Empty);
        }

        /// <summary>
        /// Создает результат печати внутреннего счета, при котором печать
        /// завершилась с ошибкой
        /// </summary>
        ///<param name="message">Сообщение об ошибке</param>
        /// <param name="showError">Отобразить сообщение об ошибке</param>
        /// <returns>Результат печати внутреннего счета</returns>
        public static ServicePrintResult Error(string message, bool showError = false)
        {
            // A null message is rejected so that an Error result always carries a message; an
            // empty string is still accepted.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // The properties have private setters, so the object initializer works only inside
            // this class, which keeps ErrorMessage and ShowError settable only through Error.
            return new ServicePrintResult(ServicePrintResultType.Error)
                   {
                       ErrorMessage = message,
                       ShowError = showError
                   };
        }
    }

    /// <summary>
    /// Тип результата печати внутреннего счета
    /// </summary>
    public enum ServicePrintResultType
    {
        /// <summary>
        /// Печать завершена успешно
        /// </summary>
        Success,

        /// <summary>
        /// Нет блюд и услуг для печати
        /// </summary>
        Empty,

        /// <summary>
        /// Печать завершилась с ошибкой
        /// </summary>
        Error
    }
}
