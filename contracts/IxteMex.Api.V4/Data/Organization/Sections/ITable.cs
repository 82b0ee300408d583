using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization.Sections
{
    /// <summary>
    /// Table as plug-in API V4 shows it.
    /// </summary>
    public interface ITable : IEntity
    {
        int Number { get; }
    }
}
