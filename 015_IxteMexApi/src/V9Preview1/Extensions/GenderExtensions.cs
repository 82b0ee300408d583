/*
 * Maps cash-server Gender values to API gender values through a fixed three-entry lookup table,
 * where None becomes Unspecified.
 */
namespace IxteMex.Api.V9Preview1.Extensions
{
	using System.Collections.Generic;

	using Brarovo.CashServer.Services.Data;
	using ApiGender = IxteMex.Api.Data.Brd.Gender;

	internal static class GenderExtensions
	{
		public static ApiGender ToApiGender(this Gender gender)
		{
			// The dictionary indexer throws KeyNotFoundException for any Gender value that is not
			// one of the three keys below.
			return CashServerGenderToApiGender[gender];
		}

		private static readonly Dictionary<Gender, ApiGender> CashServerGenderToApiGender = new Dictionary<Gender, ApiGender>
		{
			{Gender.None, ApiGender.Unspecified},
			{Gender.Male, ApiGender.Male},
			{Gender.Female, ApiGender.Female},
		};
	}
}
