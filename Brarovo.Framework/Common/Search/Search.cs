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
		AllModes = StringModes | DecimalModes | StringStartsWith,

		// The names the callers use. Synonyms share the value of the mode above they mean.

		/// <summary>No mode given: the text is searched anywhere in the value (as StringInclude).</summary>
		No = 0,
		Default = No,
		Contains = StringInclude,
		ContainsCaseInsensitiveNoNumbers = StringInclude,
		ContainsStringNormalized = StringInclude,
		CleanFuzzy = StringInclude,
		AnywhereAlsoWords = StringInclude,
		RelativeMatch = StringInclude,
		Strict = DecimalEquals,
		Start = DecimalStartsWith,
		Subword = StringStartsWith,
		StartsWithWord = StringStartsWith,
		Collection = List,
		MatchOnEveryPart = Phones,

		/// <summary>The whole value equals the text.</summary>
		Full = 0x80,
		Precise = Full,
		Equal = Full,

		/// <summary>The value begins with the text.</summary>
		Prefix = 0x100,
		StartsWith = Prefix,
		BeginsWith = Prefix,
		BeginningWithYield = Prefix,

		/// <summary>Of a collection property, only the first item that matches is taken.</summary>
		StopAfterFound = 0x200,

		/// <summary>An object found through this property is shown as a best match.</summary>
		Highlight = 0x400,

		/// <summary>Only the digits of the value and of the text are compared (barcodes, numbers typed with separators).</summary>
		OnlyDigits = 0x800
	}
}
