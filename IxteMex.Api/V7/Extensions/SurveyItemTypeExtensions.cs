/*
 * Maps server survey types to their V7 API counterparts through a fixed four-entry table.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using ServerSurveyType = Brarovo.Data.SurveyType;
using ApiSurveyType = IxteMexApiV7::IxteMex.Api.Data.Brd.SurveyType;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  internal static class SurveyItemTypeExtensions
  {
    private static readonly Dictionary<ServerSurveyType, ApiSurveyType> ServerToApiSurveyType = new Dictionary<ServerSurveyType, ApiSurveyType>
    {
      {ServerSurveyType.COMMON, ApiSurveyType.Common},
      {ServerSurveyType.COURIER, ApiSurveyType.Courier},
      {ServerSurveyType.DELIVERY_FOOD, ApiSurveyType.Delivery},
      {ServerSurveyType.DELIVERY_OPERATOR, ApiSurveyType.Operator},
    };

    /// <summary>
    /// Names change across the mapping: DELIVERY_FOOD becomes Delivery and DELIVERY_OPERATOR
    /// becomes Operator. A type with no entry makes the indexer throw KeyNotFoundException.
    /// </summary>
    public static ApiSurveyType ToApiSurveyType(this ServerSurveyType surveyType) { return ServerToApiSurveyType[surveyType]; }
  }
}
