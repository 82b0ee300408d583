using System;

namespace IxteMex.Api.Data.Brd
{
    public interface ISurveyItem
    {
        Guid Id { get; }
    }
}
