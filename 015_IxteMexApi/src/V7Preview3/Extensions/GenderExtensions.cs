/*
 * Maps cash-server gender values to API gender values through a fixed lookup table with three
 * entries.
 */
using System.Collections.Generic;
using ApiGender = IxteMex.Api.Data.Brd.Gender;
using CashServerGender = Brarovo.CashServer.Services.Data.Gender;

namespace IxteMex.Api.V7Preview3.Extensions
{
    internal static class GenderExtensions
    {
        public static ApiGender ToApiGender(this CashServerGender gender)
        {
            // The indexer throws KeyNotFoundException for any gender value not among Male, Female
            // and NotSet in the table below.
            return CashServerGenderToApiGender[gender];
        }

        private static readonly Dictionary<CashServerGender, ApiGender> CashServerGenderToApiGender = new Dictionary<CashServerGender, ApiGender>
        {
            {
                CashServerGender.Male,
                ApiGender.Male
            },
            {
                CashServerGender.Female,
                ApiGender.Female
            },
            {
                CashServerGender.NotSet,
                ApiGender.NotSet
            }
        };
    }
}
