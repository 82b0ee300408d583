using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// DeliveryCancelCause as plug-in API V6 shows it.
    /// </summary>
    public interface IDeliveryCancelCause : IEntity
    {
        string Name { get; }
    }
}
