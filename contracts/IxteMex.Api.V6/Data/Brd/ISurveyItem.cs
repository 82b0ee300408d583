using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// ISurveyItem of plug-in API V6 (implemented by SurveyItem).
    /// </summary>
    public interface ISurveyItem : IEntity
    {
        SurveyType Type { get; }
        string Question { get; }
    }
}
