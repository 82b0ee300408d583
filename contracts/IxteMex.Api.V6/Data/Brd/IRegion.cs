using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// Region as plug-in API V6 shows it.
    /// </summary>
    public interface IRegion : IEntity
    {
        string Name { get; }
    }
}
