using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Extensions
{
    /// <summary>
    /// Maps internal survey types to the API survey types.
    /// </summary>
    internal static class SurveyItemTypeExtensions
    {
        private static readonly Dictionary<Brarovo.Data.SurveyType, Api.Data.Brd.SurveyType> ServerToApiSurveyType = new Dictionary<Brarovo.Data.SurveyType, Api.Data.Brd.SurveyType>
        {
            { Brarovo.Data.SurveyType.COMMON, Api.Data.Brd.SurveyType.Common },
            { Brarovo.Data.SurveyType.COURIER, Api.Data.Brd.SurveyType.Courier },
            { Brarovo.Data.SurveyType.DELIVERY_FOOD, Api.Data.Brd.SurveyType.DeliveryFood },
            { Brarovo.Data.SurveyType.DELIVERY_OPERATOR, Api.Data.Brd.SurveyType.DeliveryOperator }
        };

        /// <summary>
        /// Only the four listed types are mapped; any other value throws KeyNotFoundException.
        /// </summary>
        public static Api.Data.Brd.SurveyType ToApiSurveyType(this Brarovo.Data.SurveyType surveyType)
            => ServerToApiSurveyType[surveyType];
    }
}
