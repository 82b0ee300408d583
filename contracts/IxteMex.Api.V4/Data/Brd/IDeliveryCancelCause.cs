using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// DeliveryCancelCause as plug-in API V4 shows it.
    /// </summary>
    public interface IDeliveryCancelCause : IEntity
    {
        string Name { get; }
    }
}
