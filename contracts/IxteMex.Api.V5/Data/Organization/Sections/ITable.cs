using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization.Sections
{
    /// <summary>
    /// Table as plug-in API V5 shows it.
    /// </summary>
    public interface ITable : IEntity
    {
        int Number { get; }
    }
}
