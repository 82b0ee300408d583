using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductGroup : IEntity
    {
        string Name { get; }
        int MenuIndex { get; }
        string Number { get; }
        Color? BackgroundColor { get; }
        Color? FontColor { get; }
        bool HasMenuImage { get; }
        string FastCode { get; }
    }
}
