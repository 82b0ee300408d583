using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// Region as plug-in API V5 shows it.
    /// </summary>
    public interface IRegion : IEntity
    {
        string Name { get; }
    }
}
