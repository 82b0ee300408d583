using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ProductGroup as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductGroup : IEntity
    {
        string Name { get; }
        int MenuIndex { get; }
        System.Drawing.Color? BackgroundColor { get; }
        System.Drawing.Color? FontColor { get; }
        bool HasMenuImage { get; }
    }
}
