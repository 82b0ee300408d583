using System.Collections.Generic;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8Preview6.Extensions
{
	/// <summary>
	/// Расширения для <see cref="Gender"/>
	/// </summary>
	internal static class GenderExtensions
	{
		/// <summary>
		/// Every value of the internal enum must be listed, or ToApiGender throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<CashServer.Services.Data.Gender, Gender> CashServerGenderToApiGender = new Dictionary<CashServer.Services.Data.Gender, Gender>
		{
			{ CashServer.Services.Data.Gender.NotSpecified, Gender.NotSpecified },
			{ CashServer.Services.Data.Gender.Male, Gender.Male },
			{ CashServer.Services.Data.Gender.Female, Gender.Female }
		};

		#region ToApiGender

		/// <summary>
		/// Конвертирует внутренний тип <see cref="CashServer.Services.Data.Gender"/> в тип, используемый в модуле расширения (<see cref="Gender"/>). 
		/// </summary>
		public static Gender ToApiGender(this CashServer.Services.Data.Gender gender)
		{
			// Throws KeyNotFoundException for a value not in the map.
			return CashServerGenderToApiGender[gender];
		}

		#endregion
	}
}
