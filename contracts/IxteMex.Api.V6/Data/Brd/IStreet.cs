using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// IStreet of plug-in API V6 (implemented by Street).
    /// </summary>
    public interface IStreet : IEntity
    {
        string Name { get; }
        bool IsActive { get; }
        ICity City { get; }
        string ExternalId { get; }
        int Revision { get; }
    }
}
