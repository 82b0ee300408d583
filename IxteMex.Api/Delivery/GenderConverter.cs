/*
 * Maps genders between the Dto and Api enums through a written table and a reverse table built
 * from it by DictionaryHelper.Invert.
 */
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Dto = Brarovo.Data;

namespace IxteMex.Api.Delivery
{
    using Api = IxteMex.Api.Data.Brd;

    internal static class GenderConverter
    {
        public static Api.Gender ToApiGender(this Dto.Gender deliveryStatusDto)
        {
            return DtoToApiGenders[deliveryStatusDto];
        }

        public static Dto.Gender ToDtoGender(this Api.Gender deliveryStatus)
        {
            return ApiToDtoGenders[deliveryStatus];
        }

        /// <summary>
        /// Unqualified Gender here is the Dto type, through the using of Brarovo.Data. The indexers
        /// above throw KeyNotFoundException for values outside these three.
        /// </summary>
        private static readonly Dictionary<Gender, Api.Gender> DtoToApiGenders = new Dictionary<Gender, Api.Gender>
        {
            {Gender.NOT_SPECIFIED, Api.Gender.NotSpecified},
            {Gender.MALE, Api.Gender.Male},
            {Gender.FEMALE, Api.Gender.Female}
        };

        /// <summary>
        /// Declared after DtoToApiGenders because static fields initialize in text order.
        /// </summary>
        private static readonly Dictionary<Api.Gender, Gender> ApiToDtoGenders =
            DictionaryHelper.Invert(DtoToApiGenders);
    }
}
