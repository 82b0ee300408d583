extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using FrontApiData = IxteMexApiV6::IxteMex.Api.Data.Brd;
using CashServerData = Brarovo.CashServer.Services.Data;
using System.Collections.Generic;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Статические методы для пола.
    /// </summary>
    static class GenderExtensions
    {
        /// <summary>
        /// Хранит соотвествие между внутренним типом пола и значением в API.
        /// </summary>
        static readonly Dictionary<CashServerData.Gender, FrontApiData.Gender> CashServerGenderToApiGender =
            new Dictionary<CashServerData.Gender, FrontApiData.Gender>
        {
            { CashServerData.Gender.NotSelected, FrontApiData.Gender.NOT_SET },
            { CashServerData.Gender.Male, FrontApiData.Gender.MALE },
            { CashServerData.Gender.Female, FrontApiData.Gender.FEMALE }
        };

        /// <summary>
        /// Преобразует тип внутренний тип пола в значение API.
        /// </summary>
        /// <param name="gender">Внутренний тип пола.</param>
        /// <returns>Значение API для типа пола.</returns>
        public static FrontApiData.Gender ToApiGender(this CashServerData.Gender gender)
        {
            // Throws KeyNotFoundException for a gender that is not listed in the map.
            return CashServerGenderToApiGender[gender];
        }
    }
}
