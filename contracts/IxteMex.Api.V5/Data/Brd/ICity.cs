using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// ICity of plug-in API V5 (implemented by City).
    /// </summary>
    public interface ICity : IEntity
    {
        string Name { get; }
        bool IsActive { get; }
        void GetObjectData (SerializationInfo info, StreamingContext context);
    }
}
