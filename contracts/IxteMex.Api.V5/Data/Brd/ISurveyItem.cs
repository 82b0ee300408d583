using System;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// ISurveyItem of plug-in API V5 (implemented by SurveyItem).
    /// </summary>
    public interface ISurveyItem : IEntity
    {
        SurveyType Type { get; }
        String Question { get; }
    }
}
