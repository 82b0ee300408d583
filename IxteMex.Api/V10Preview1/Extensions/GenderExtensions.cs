extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Содержит методы расширения для <see cref="Brarovo.CashServer.Services.Data.Gender"/>
	/// </summary>
	internal static class GenderExtensions
	{
		/// <summary>
		/// Таблица соответствия серверных типов <see cref="Brarovo.CashServer.Services.Data.Gender"/> типам API
		/// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.Gender, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender> CashServerGenderToApiGender;

		/// <summary>
		/// Конвертирует <see cref="Brarovo.CashServer.Services.Data.Gender"/> в API-тип <see cref="Data.Brd.Gender"/>
		/// </summary>
		/// <param name="gender">Исходный <see cref="Brarovo.CashServer.Services.Data.Gender"/></param>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender ToApiGender(this Brarovo.CashServer.Services.Data.Gender gender)
		{
			// The indexer throws KeyNotFoundException for a gender missing from the table.
			return CashServerGenderToApiGender[gender];
		}

		/// <summary>
		/// Статический конструктор <see cref="GenderExtensions"/>
		/// </summary>
		static GenderExtensions()
		{
            // NotSelected is mapped explicitly, so it converts like the other two values and never
            // falls through to an error.
            CashServerGenderToApiGender = new Dictionary<Brarovo.CashServer.Services.Data.Gender, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender>
			{
                { Brarovo.CashServer.Services.Data.Gender.NotSelected, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender.NotSpecified },
                { Brarovo.CashServer.Services.Data.Gender.Male, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender.Male },
                { Brarovo.CashServer.Services.Data.Gender.Female, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Gender.Female }
			};
		}
	}
}
