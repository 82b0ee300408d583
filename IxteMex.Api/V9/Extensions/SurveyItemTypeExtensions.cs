/*
 * Maps the server survey type to the API enum by dictionary lookup; the four listed values are the
 * only ones handled, and any other throws KeyNotFoundException.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;

using IxteMexApiV9::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V9.Extensions
{
	internal static partial class SurveyItemTypeExtensions
	{
		private static readonly Dictionary<Brarovo.Data.SurveyType, SurveyType> ServerToApiSurveyType;

		public static SurveyType ToApiSurveyType(this Brarovo.Data.SurveyType surveyType)
		{
			return ServerToApiSurveyType[surveyType];
		}

		static SurveyItemTypeExtensions()
		{
			ServerToApiSurveyType = new Dictionary<Brarovo.Data.SurveyType, SurveyType>
			{
				{ Brarovo.Data.SurveyType.COMMON, SurveyType.Common },
				{ Brarovo.Data.SurveyType.COURIER, SurveyType.Courier },
				{ Brarovo.Data.SurveyType.DELIVERY_FOOD, SurveyType.DeliveryFood },
				{ Brarovo.Data.SurveyType.DELIVERY_OPERATOR, SurveyType.DeliveryOperator },
			};
		}
	}
}
