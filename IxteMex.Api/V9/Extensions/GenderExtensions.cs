/*
 * Maps the cash server's gender values to the API gender enum.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using CashServerGender = Brarovo.CashServer.Services.Data.Gender;
using ApiGender = IxteMexApiV9::IxteMex.Api.Data.Brd.Gender;

namespace IxteMex.Api.V9.Extensions
{
    internal static class GenderExtensions
    {
        private static readonly IDictionary<CashServerGender, ApiGender> CashServerGenderToApiGender =
            new Dictionary<CashServerGender, ApiGender>
            {
                {CashServerGender.NotSelected, ApiGender.NOT_SELECTED},
                {CashServerGender.Male, ApiGender.MALE},
                {CashServerGender.Female, ApiGender.FEMALE},
            };

        /// <summary>
        /// Looks up the table above. NotSelected, Male and Female are the only keys, so any other
        /// value throws KeyNotFoundException.
        /// </summary>
        public static ApiGender ToApiGender(this CashServerGender gender)
        {
            return CashServerGenderToApiGender[gender];
        }
    }
}
