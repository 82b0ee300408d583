/*
 * Converts server survey types to API survey types through a fixed four-entry table.
 */
using IxteMex.Api.Data.Brd;
using System.Collections.Generic;
using ServerSurveyType = Brarovo.Data.SurveyType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class SurveyItemTypeExtensions
    {
        /// <summary>
        /// Uses an indexer lookup, so a server value with no entry in the table throws
        /// KeyNotFoundException instead of getting a default.
        /// </summary>
        public static SurveyType ToApiSurveyType(this ServerSurveyType surveyType)
        {
            return ServerToApiSurveyType[surveyType];
        }

        private static readonly Dictionary<ServerSurveyType, SurveyType> ServerToApiSurveyType = new Dictionary<ServerSurveyType, SurveyType>
        {
            { ServerSurveyType.COMMON, SurveyType.Common },
            { ServerSurveyType.COURIER, SurveyType.Courier },
            { ServerSurveyType.DELIVERY_FOOD, SurveyType.DeliveryFood },
            { ServerSurveyType.DELIVERY_OPERATOR, SurveyType.DeliveryOperator }
        };
    }
}
