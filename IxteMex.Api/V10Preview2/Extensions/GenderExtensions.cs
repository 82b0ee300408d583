/*
 * Maps the server gender enum to the V10 API gender enum through a static dictionary, throwing
 * KeyNotFoundException for any unlisted value.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using GenderDto = IxteMexApiV10::IxteMex.Api.Data.Brd.Gender;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class GenderExtensions
	{
		/// <summary>
		/// NotSelected on the server becomes NotSpecified in the API, while Male and Female keep
		/// their names.
		/// </summary>
		private static readonly IDictionary<Gender, GenderDto> CashServerGenderToApiGender = new Dictionary<Gender, GenderDto>
		{
			{Gender.NotSelected, GenderDto.NotSpecified},
			{Gender.Male, GenderDto.Male},
			{Gender.Female, GenderDto.Female}
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="Gender"/> enum.</exception>
		public static GenderDto ToApiGender(this Gender gender)
		{
			return CashServerGenderToApiGender[gender];
		}
	}
}
