using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// ICity of plug-in API V6 (implemented by City).
    /// </summary>
    public interface ICity : IEntity
    {
        string Name { get; }
        bool IsActive { get; }
    }
}
