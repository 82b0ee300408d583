/*
 * Maps server gender values to API gender through a fixed table: NotSelected becomes Undefined,
 * and any value not listed throws KeyNotFoundException.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using ApiGender = IxteMexApiV8::IxteMex.Api.Data.Brd.Gender;
using ServerGender = Brarovo.CashServer.Services.Data.Gender;

namespace IxteMex.Api.V8.Extensions
{
	internal static class GenderExtensions
	{
		private static readonly Dictionary<ServerGender, ApiGender> CashServerGenderToApiGender = new Dictionary<ServerGender, ApiGender>
		{
			{ServerGender.Female, ApiGender.Female},
			{ServerGender.Male, ApiGender.Male},
			{ServerGender.NotSelected, ApiGender.Undefined}
		};

		public static ApiGender ToApiGender(this ServerGender gender)
		{
			return CashServerGenderToApiGender[gender];
		}
	}
}
