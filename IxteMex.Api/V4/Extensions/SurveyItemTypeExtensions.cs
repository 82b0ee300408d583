extern alias IxteMexApiV4;
using System.Collections.Generic;
using ServerSurveyType = Brarovo.Data.SurveyType;
using ApiSurveyType = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.SurveyType;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's survey type as V4's, as V5's converter does it (V4's Projector calls it).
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
