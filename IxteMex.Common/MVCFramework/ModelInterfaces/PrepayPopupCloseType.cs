namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// How a prepayment popup was closed. None means it closed without any action, which is kept
    /// distinct from an explicit Cancel.
    /// </summary>
    public enum PrepayPopupCloseType
    {
        /// <summary>
        /// Окно попапа закрыто без совершения действия
        /// </summary>
        None,
        /// <summary>
        /// Окно попапа закрыто в отмену
        /// </summary>
        Cancel,
        /// <summary>
        /// Окно закрыто с действием добавления предоплаты
        /// </summary>
        AddPrepay,
        /// <summary>
        /// Окно закрыто с действием удаления предоплаты
        /// </summary>
        DeletePrepay
    }
}
