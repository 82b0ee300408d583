using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// Conception as plug-in API V4 shows it.
    /// </summary>
    public interface IConception : IEntity
    {
        string Name { get; }
        string Code { get; }
    }
}
