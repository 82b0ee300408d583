using System;

namespace Brarovo.Framework.Common.Search
{
	[Flags]
	public enum SearchMode
	{
		/// <summary>
		/// Поиск только по свойствам с десятичными числами
		/// </summary>
		IgnoreStringPropertiesOnDecimalSearch = 0x1
	}

	/// <summary>
	/// Bit values do not follow declaration order. StringStartsWith is outside StringModes but
	/// inside AllModes, and List is outside both. AllModes = 0x1|0x2|0x4|0x8|0x20|0x40 = 0x6F.
	/// </summary>
	[Flags]
	public enum PropertySearchMode
	{
		/// <summary>
		/// Сравнение числа с точностью до 2х знаков после запятой
		/// </summary>
		DecimalEquals = 0x4,

		/// <summary>
		/// Сравнение числа - искомый текст находится в начале строки поля
		/// </summary>
		DecimalStartsWith = 0x8,

		/// <summary>
		/// Строка вхождение
		/// </summary>
		StringInclude = 0x1,

		/// <summary>
		/// Строка вхождение только цифр
		/// </summary>
		StringDigitsInclude = 0x2,	

		/// <summary>
		/// Строка с вхождение со сравнением целиком по словам (слово начинается в начале поля или слова)
		/// </summary>
		StringStartsWith = 0x20,

		/// <summary>
		/// Списковый
		/// </summary>
		List = 0x10,

		/// <summary>
		/// Поиск по телефону
		/// </summary>
		Phones = 0x40,

		/// <summary>
		/// Строковые режимы
		/// </summary>
		StringModes = StringInclude | StringDigitsInclude | Phones,

		/// <summary>
		/// Числовые режимы
		/// </summary>
		DecimalModes = DecimalEquals | DecimalStartsWith,

		/// <summary>
		/// Все режимы
		/// </summary>
		AllModes = StringModes | DecimalModes | StringStartsWith
	}
}
