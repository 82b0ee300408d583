namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Result of an address search, ordered from empty input through one match to too many matches.
	/// </summary>
	public enum AddressSearchStatus
	{
		/// <summary>
		/// Ничего не введено.
		/// </summary>
		NothingEntered,
		/// <summary>
		/// Ничего не найдено.
		/// </summary>
		NothingFound,
		/// <summary>
		/// Найден один адрес.
		/// </summary>
		OneAddressFound,
		/// <summary>
		/// Найдено несколько адресов.
		/// </summary>
		FewAddressesFound,
		/// <summary>
		/// Слишком много адресов найдено.
		/// </summary>
		ManyAddressesFound,
	}
}
