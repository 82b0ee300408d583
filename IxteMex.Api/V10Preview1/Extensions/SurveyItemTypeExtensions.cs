/*
 * Maps server survey types to API survey types through a fixed four-entry table: COMMON, COURIER,
 * DELIVERY_FOOD and DELIVERY_OPERATOR. Any other server value throws KeyNotFoundException when
 * converted.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class SurveyItemTypeExtensions
    {
        private static readonly Dictionary<Brarovo.Data.SurveyType, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType> ServerToApiSurveyType = new Dictionary<Brarovo.Data.SurveyType, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType>
        {
            { Brarovo.Data.SurveyType.COMMON, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType.Common },
            { Brarovo.Data.SurveyType.COURIER, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType.Courier },
            { Brarovo.Data.SurveyType.DELIVERY_FOOD, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType.DeliveryFood },
            { Brarovo.Data.SurveyType.DELIVERY_OPERATOR, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType.DeliveryOperator }
        };

        /// <summary>
        /// Pure lookup with no default, so adding a server survey type also requires a new entry in
        /// the table.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.SurveyType ToApiSurveyType(this Brarovo.Data.SurveyType surveyType)
            => ServerToApiSurveyType[surveyType];
    }
}
