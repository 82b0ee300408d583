/*
 * Maps the cash server's Gender to the API Gender through a three-entry lookup, so an unlisted
 * value throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using Gender = IxteMex.Api.Data.Brd.Gender;

namespace IxteMex.Api.V10.Extensions
{
    internal static class GenderExtensions
    {
        public static Gender ToApiGender(this Brarovo.CashServer.Services.Data.Gender gender)
            => CashServerGenderToApiGender[gender];

        /// <summary>
        /// NotSelected on the server becomes NotSpecified in the API, while Male and Female keep
        /// their names.
        /// </summary>
        private static readonly IDictionary<Brarovo.CashServer.Services.Data.Gender, Gender> CashServerGenderToApiGender = new Dictionary<Brarovo.CashServer.Services.Data.Gender, Gender>
        {
            { Brarovo.CashServer.Services.Data.Gender.NotSelected, Gender.NotSpecified },
            { Brarovo.CashServer.Services.Data.Gender.Male, Gender.Male },
            { Brarovo.CashServer.Services.Data.Gender.Female, Gender.Female }
        };
    }
}
