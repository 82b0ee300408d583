extern alias IxteMexApiV6;
using System.Collections.Generic;
using ServerSurveyType = Brarovo.Data.SurveyType;
using ApiSurveyType = IxteMexApiV6::IxteMex.Api.Data.Brd.SurveyType;

namespace IxteMex.Api.V6.Extensions
{
	/// <summary>
	/// The server's survey type as V6's, as V5's and V7's converters do it (V6's Projector calls it).
	/// </summary>
	internal static class SurveyItemTypeExtensions
	{
		private static readonly Dictionary<ServerSurveyType, ApiSurveyType> ServerToApiSurveyType = new Dictionary<ServerSurveyType, ApiSurveyType>
		{
			{ ServerSurveyType.COMMON, ApiSurveyType.Common },
			{ ServerSurveyType.COURIER, ApiSurveyType.Courier },
			{ ServerSurveyType.DELIVERY_FOOD, ApiSurveyType.Delivery },
			{ ServerSurveyType.DELIVERY_OPERATOR, ApiSurveyType.Operator },
		};

		public static ApiSurveyType ToApiSurveyType(this ServerSurveyType surveyType)
		{
			return ServerToApiSurveyType[surveyType];
		}
	}
}
