using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IConception of plug-in API V6 (implemented by Conception).
    /// </summary>
    public interface IConception : IEntity
    {
        string Name { get; }
        string Code { get; }
    }
}
