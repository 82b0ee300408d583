/*
 * Holds a fixed set of taxation system values as class instances, each with a string value and a
 * localization resource id. Parse maps a contract string to the matching instance and throws for
 * any other string.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>Возможная система налогообложения</summary>
	[DataClass("TaxationSystem")]
	[EnumClass]
	public class TaxationSystem : LocalizableName<TaxationSystem>
	{
		/// <summary>Общая СН</summary>
		public static readonly TaxationSystem COMMON = new TaxationSystem("COMMON");

		/// <summary>Упрощенная СН (Доходы)</summary>
		public static readonly TaxationSystem SIMPLIFIED1 = new TaxationSystem("SIMPLIFIED1");

		/// <summary>Упрощенная СН(Доходы минус расходы)</summary>
		public static readonly TaxationSystem SIMPLIFIED2 = new TaxationSystem("SIMPLIFIED2");

		/// <summary>Единый сельскохозяйственный налог</summary>
		public static readonly TaxationSystem SINGLEAGRICULTURALTAX = new TaxationSystem("SINGLEAGRICULTURALTAX");

		/// <summary>Патентная СН</summary>
		public static readonly TaxationSystem PATENT = new TaxationSystem("PATENT");

		/// <summary>ЕНВД</summary>
		public static readonly TaxationSystem SINGLETAXONIMPUTEDINCOME = new TaxationSystem("SINGLETAXONIMPUTEDINCOME");

		private readonly string __value;
		/// <summary>
		/// Built once in the constructor from a fixed prefix and the value, and returned by
		/// NameResId.
		/// </summary>
		private readonly string __nameResId;

		private TaxationSystem(string __value)
		{
			this.__value = __value;
			// For example, "PATENT" gives the resource id "TAXATIONSYSTEM_NAME_PATENT".
			__nameResId = "TAXATIONSYSTEM_NAME_" + __value;
		}

		/// <summary>Преобразование значения из сетевого контракта типа(string) в enum тип.</summary>
		/// <param name="value">значение из сетевого контракта</param>
		/// <returns>enum тип</returns>
		public static TaxationSystem Parse(string value)
		{
			// Matching is exact and case-sensitive. A null value reaches the default branch and
			// throws ArgumentException, like any other unknown string.
			switch (value)
			{
				case "COMMON":
					return COMMON;
				case "SIMPLIFIED1":
					return SIMPLIFIED1;
				case "SIMPLIFIED2":
					return SIMPLIFIED2;
				case "SINGLETAXONIMPUTEDINCOME":
					return SINGLETAXONIMPUTEDINCOME;
				case "SINGLEAGRICULTURALTAX":
					return SINGLEAGRICULTURALTAX;
				case "PATENT":
					return PATENT;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>Возвращает все значения перечисления.</summary>
		public static TaxationSystem[] VALUES
		{
			get
			{
				// A new array is built on each call, so callers can change it without affecting
				// others. Its order differs from the field order: SINGLETAXONIMPUTEDINCOME comes
				// before SINGLEAGRICULTURALTAX.
				return new TaxationSystem[]
				{
					COMMON,
					SIMPLIFIED1,
					SIMPLIFIED2,
					SINGLETAXONIMPUTEDINCOME,
					SINGLEAGRICULTURALTAX,
					PATENT,
				};
			}
		}

		/// <summary>Возвращает представление значения enum-а.</summary>
		public string _Value
		{
			get
			{
				return __value;
			}
		}

		/// <inheritdoc />
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
	}
}
