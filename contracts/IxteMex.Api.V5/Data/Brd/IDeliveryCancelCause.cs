using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// DeliveryCancelCause as plug-in API V5 shows it.
    /// </summary>
    public interface IDeliveryCancelCause : IEntity
    {
        string Name { get; }
    }
}
