using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface ISurveyItem : IEntity
    {
        string Question { get; }
        SurveyType Type { get; }
        Guid Id { get; }
    }
}
