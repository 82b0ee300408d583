using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization.Sections
{
    /// <summary>
    /// ITable of plug-in API V6 (implemented by Table).
    /// </summary>
    public interface ITable : IEntity
    {
        int Number { get; }
    }
}
