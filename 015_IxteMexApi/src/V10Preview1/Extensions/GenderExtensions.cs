using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Extensions
{
	/// <summary>
	/// Содержит методы расширения для <see cref="Brarovo.CashServer.Services.Data.Gender"/>
	/// </summary>
	internal static class GenderExtensions
	{
		/// <summary>
		/// Таблица соответствия серверных типов <see cref="Brarovo.CashServer.Services.Data.Gender"/> типам API
		/// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.Gender, IxteMex.Api.Data.Brd.Gender> CashServerGenderToApiGender;

		/// <summary>
		/// Конвертирует <see cref="Brarovo.CashServer.Services.Data.Gender"/> в API-тип <see cref="Data.Brd.Gender"/>
		/// </summary>
		/// <param name="gender">Исходный <see cref="Brarovo.CashServer.Services.Data.Gender"/></param>
        public static IxteMex.Api.Data.Brd.Gender ToApiGender(this Brarovo.CashServer.Services.Data.Gender gender)
		{
			// The indexer throws KeyNotFoundException for a gender missing from the table.
			return CashServerGenderToApiGender[gender];
		}

		/// <summary>
		/// Статический конструктор <see cref="GenderExtensions"/>
		/// </summary>
		static GenderExtensions()
		{
            // UNKNOWN is mapped explicitly, so it converts like the other two values and never
            // falls through to an error.
            CashServerGenderToApiGender = new Dictionary<Brarovo.CashServer.Services.Data.Gender, IxteMex.Api.Data.Brd.Gender>
			{
                { Brarovo.CashServer.Services.Data.Gender.UNKNOWN, IxteMex.Api.Data.Brd.Gender.NotSpecified },
                { Brarovo.CashServer.Services.Data.Gender.MALE, IxteMex.Api.Data.Brd.Gender.Male },
                { Brarovo.CashServer.Services.Data.Gender.FEMALE, IxteMex.Api.Data.Brd.Gender.Female }
			};
		}
	}
}
