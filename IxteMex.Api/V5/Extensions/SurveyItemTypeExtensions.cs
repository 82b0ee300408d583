extern alias IxteMexApiV5;
using System.Collections.Generic;
using ServerSurveyType = Brarovo.Data.SurveyType;
using ApiSurveyType = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.SurveyType;

namespace IxteMex.Api.V5.Extensions
{
	/// <summary>
	/// The server's survey type as V5's, as V7's converter does it (V5's Projector calls it).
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
