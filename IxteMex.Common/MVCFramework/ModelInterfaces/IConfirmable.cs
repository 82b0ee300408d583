namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Подтверждаемый объект.
    /// </summary>
    public interface IConfirmable {
        /// <summary>
        /// Признак того, что пользователь ввел номер вручную
        /// </summary>
        bool IsCardByNumber { get; }

	    /// <summary>
	    /// Признак того, что загрузка карты по номеру подтверждена.
	    /// </summary>
		bool IsConfirmed { get; }

	    /// <summary>
	    /// Подтвердить загрузку карты по номеру.
	    /// </summary>
	    void ConfirmCardByNumber();
	}
}
