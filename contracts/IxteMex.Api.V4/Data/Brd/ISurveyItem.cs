using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// ISurveyItem of plug-in API V4 (implemented by SurveyItem).
    /// </summary>
    public interface ISurveyItem : IEntity
    {
        SurveyType Type { get; }
        string Question { get; }
    }
}
