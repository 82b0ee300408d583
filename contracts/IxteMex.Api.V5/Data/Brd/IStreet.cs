using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// IStreet of plug-in API V5 (implemented by Street).
    /// </summary>
    public interface IStreet : IEntity, IStreetStub
    {
        string Name { get; }
        bool IsActive { get; }
        ICity City { get; }
        int Revision { get; }
        void GetObjectData (SerializationInfo info, StreamingContext context);
    }
}
