using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// Region as plug-in API V4 shows it.
    /// </summary>
    public interface IRegion : IEntity
    {
        string Name { get; }
    }
}
