/*
 * Converts the server's gender value to the API enum through a fixed table, with NotSelected
 * mapped to NONE.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;

using ApiGender = IxteMexApiV7::IxteMex.Api.Data.Brd.Gender;
using CashServerGender = Brarovo.CashServer.Services.Data.Gender;

namespace IxteMex.Api.V7.Extensions
{
	internal static class GenderExtensions
	{
		private static readonly Dictionary<CashServerGender, ApiGender> CashServerGenderToApiGender = new Dictionary<CashServerGender, ApiGender>
		{
			{ CashServerGender.Male, ApiGender.MALE },
			{ CashServerGender.Female, ApiGender.FEMALE },
			{ CashServerGender.NotSelected, ApiGender.NONE },
		};

		public static ApiGender ToApiGender(this CashServerGender gender)
		{
			// A value outside Male, Female and NotSelected throws KeyNotFoundException.
			return CashServerGenderToApiGender[gender];
		}
	}
}
