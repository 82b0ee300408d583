/*
 * Converts a server survey type into the API survey type with the same name through a fixed lookup
 * table.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class SurveyItemTypeExtensions
	{
		private static readonly Dictionary<Brarovo.Data.SurveyType, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType> ServerToApiSurveyType = new Dictionary
			<Brarovo.Data.SurveyType, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType>
		{
			{ Brarovo.Data.SurveyType.COMMON, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType.COMMON },
			{ Brarovo.Data.SurveyType.COURIER, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType.COURIER },
			{ Brarovo.Data.SurveyType.DELIVERY_FOOD, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType.DELIVERY_FOOD },
			{ Brarovo.Data.SurveyType.DELIVERY_OPERATOR, IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType.DELIVERY_OPERATOR }
		};

		public static IxteMexApiV10::IxteMex.Api.Data.Brd.SurveyType ToApiSurveyType(this Brarovo.Data.SurveyType surveyType)
		{
			// Only the four listed types convert; the indexer throws KeyNotFoundException for any
			// other value.
			return ServerToApiSurveyType[surveyType];
		}
	}
}
