namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    /// <summary>
    /// Stages in order; code that compares stages relies on this ordering.
    /// </summary>
    public enum DeliveryOrderStatus {
        Unconfirmed,        // Не подтверждена
        WaitingTimeToCook,  // Время готовить не наступило
        TimeToCook,         // Уже можно готовить
        TimeToCookExceeded, // Время готовить истекло
        CookingStarted,     // Приготовление заказа начато
        CookingCompleted,   // Приготовление заказа закончено
        Packed,             // Упаковано
        Waiting,            // Ждет курьера
        OnWayGoesToClient,  // Курьер едет к клиенту
        OnWayLatesToClient, // Курьер опаздывает к клиенту
        DeliveredGoesToBase,  // Курьер доставил заказ к клиенту и едет на базу
        DeliveredLatesToBase, // Курьер опаздывает на базу
        Closed,             // Доставка закрыта
        Cancelled           // Доставка отменена
    }
}
