namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
    /// <summary>
    /// Cтатус поиска
    /// </summary>
    public enum AddressSearchStatus
    {
		/// <summary>
		/// Ничего не ввели
		/// </summary>
		NothingEntered,

		/// <summary>
		/// Ничего не найдено
		/// </summary>
		NothingFound,

		/// <summary>
		/// Найден один адрес
		/// </summary>
		OneAddressFound,

		/// <summary>
		/// Найдено несколько адресов
		/// </summary>
		FewAddressesFound,

		/// <summary>
		/// найдено большое количество адресов (вывести только первые 50)
		/// </summary>
		ManyAddressesFound
	}
}
