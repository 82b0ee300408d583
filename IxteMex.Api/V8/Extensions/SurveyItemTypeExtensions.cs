/*
 * Converts a server survey type into the public API survey type through a fixed four-entry lookup
 * table: common, courier, delivery operator and delivery food.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using BrdSurveyType = Brarovo.Data.SurveyType;
using ApiSurveyType = IxteMexApiV8::IxteMex.Api.Data.Brd.SurveyType;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="BrdSurveyType"/>.
    /// </summary>
    internal static class SurveyItemTypeExtensions
    {
        /// <summary>
        /// Конвертировать тип анкеты в <see cref="ApiSurveyType"/>.
        /// </summary>
        /// <param name="surveyType">Тип анкеты.</param>
        /// <returns>Тип анкеты в терминах API.</returns>
        public static ApiSurveyType ToApiSurveyType(this BrdSurveyType surveyType)
        {
            // A server value missing from the table throws KeyNotFoundException; no fallback value
            // is returned.
            return ServerToApiSurveyType[surveyType];
        }

        /// <summary>
        /// To support a new survey type, add its pair here; the method itself needs no change.
        /// </summary>
        private static readonly IReadOnlyDictionary<BrdSurveyType, ApiSurveyType> ServerToApiSurveyType =
            new Dictionary<BrdSurveyType, ApiSurveyType>
                {
                    { BrdSurveyType.COMMON, ApiSurveyType.Common },
                    { BrdSurveyType.COURIER, ApiSurveyType.Courier },
                    { BrdSurveyType.DELIVERY_OPERATOR, ApiSurveyType.DeliveryOperator },
                    { BrdSurveyType.DELIVERY_FOOD, ApiSurveyType.DeliveryFood },
                };
    }
}
