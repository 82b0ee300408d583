using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductGroup : IEntity
    {
        System.Drawing.Color? BackgroundColor { get; }
        string FastCode { get; }
        System.Drawing.Color? FontColor { get; }
        bool HasMenuImage { get; }
        int MenuIndex { get; }
        string Name { get; }
        string Number { get; }
    }
}
