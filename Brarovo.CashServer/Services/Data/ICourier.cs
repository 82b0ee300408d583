namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет курьера.
    /// </summary>
    public interface ICourier
    {
        /// <summary>
        /// Пользователь-курьер.
        /// </summary>
        IUser User { get; }

        /// <summary>
        /// Внешний курьер. 
        /// </summary>
        IExternalCourierServiceData ExternalCourier { get; }

        /// <summary>
        /// Имя курьера.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Количество заказов.
        /// </summary>
        int DeliveriesCount { get; }

        /// <summary>
        /// Пользователь-курьер или пользователь, использующийся вместо курьера.
        /// </summary>
        bool IsUserCourier { get; }

        /// <summary>
        /// Внешний курьер.
        /// </summary>
        bool IsExternalCourier { get; }

        /// <summary>
        /// Является ли курьер внешним и непустым.
        /// </summary>
        bool IsExternalCourierAndNotEmpty { get; }

        /// <summary>
        /// Является ли внешний курьер - внешним сервисом.
        /// </summary>
        bool IsExternalServiceOnly { get; }

        /// <summary>
        /// Содержит ли внешний курьер телефон.
        /// </summary>
        bool ExternalCourierHasPhone { get; }

        /// <summary>
        /// Возвращает имя курьера.
        /// </summary>
        string CourierName { get; }

        /// <summary>
        /// Полное имя курьера.
        /// </summary>
        string FullName { get; }
    }
}
