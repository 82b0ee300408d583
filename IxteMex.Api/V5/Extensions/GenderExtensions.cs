extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using Db = Brarovo.CashServer.Services.Data.Gender;

namespace IxteMex.Api.V5.Extensions
{
    using Api = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.Gender;

    /// <summary>
    /// Экстеншены для <see cref="Db"/>
    /// </summary>
    static class GenderExtensions
    {
        /// <summary>
        /// Словарь, хранящий соответствия пола в БД полю в API
        /// </summary>
        private static readonly Dictionary<Db, Api> CashServerGenderToApiGender = new Dictionary<Db, Api>
        {
            { Db.NotSelected, Api.None },
            { Db.Male, Api.Male },
            { Db.Female, Api.Female }
        };


        /// <summary>
        /// Конвертирует пол БД в API
        /// </summary>
        public static Api ToApiGender(this Db gender)
        {
            // The dictionary indexer throws KeyNotFoundException for any gender value missing from
            // the map, so new enum members must be added here.
            return CashServerGenderToApiGender[gender];
        }
    }
}
