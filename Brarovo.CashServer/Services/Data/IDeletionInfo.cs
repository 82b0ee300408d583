namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Данные об отмене блюда в заказе.
    /// </summary>
    public interface IDeletionInfo
    {
        /// <summary>
        /// Метод удаления блюда из заказа.
        /// </summary>
        IOrderDeletionMethod DeletionMethod { get; }

        /// <summary>
        /// Авторизационные данные.
        /// </summary>
        IAuthData AuthData { get; }

        /// <summary>
        /// ЕСли true - логгировать удаление позиции, с передачей причины и комментария.
        /// </summary>
        bool Result { get; }

        /// <summary>
        /// Дополнительный комментарий.
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Причина удалениия.
        /// </summary>
        string DeleteReason { get; }
    }
}
