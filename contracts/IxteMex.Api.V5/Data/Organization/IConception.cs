using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// IConception of plug-in API V5 (implemented by Conception).
    /// </summary>
    public interface IConception : IEntity
    {
        string Name { get; }
        string Code { get; }
    }
}
