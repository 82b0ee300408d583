using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface ISurveyItem : IEntity
    {
        SurveyType Type { get; }
        string Question { get; }
    }
}
