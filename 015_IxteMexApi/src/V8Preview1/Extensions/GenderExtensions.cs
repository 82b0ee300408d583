/*
 * Maps the cash server's gender enum onto the API Gender enum through a fixed lookup table.
 */
using System.Collections.Generic;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8Preview1.Extensions
{
    static class GenderExtensions
    {
        public static Gender ToApiGender(this CashServer.Services.Data.Gender gender)
        {
            // The indexer lookup throws KeyNotFoundException for any value missing from the table
            // below.
            return CashServerGenderToApiGender[gender];
        }

        private static readonly Dictionary<CashServer.Services.Data.Gender, Gender> CashServerGenderToApiGender = new Dictionary<CashServer.Services.Data.Gender, Gender>
        {
            {CashServer.Services.Data.Gender.Unknown, Gender.Unknown},
            {CashServer.Services.Data.Gender.Female, Gender.Female},
            {CashServer.Services.Data.Gender.Male, Gender.Male}
        };
    }
}
