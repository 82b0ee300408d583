extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Точка продаж.
    /// </summary>
    [Serializable]
    internal sealed class PointOfSale : Api.Data.Entity, IPointOfSale, ISerializable
    {
        public PointOfSale(Guid id) : base(id)
        {
        }

        public bool IsMain { get; set; }

        public IConception Conception { get; set; }

        private PointOfSale(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            IsMain = (bool) info.GetValue("IsMain", typeof(bool));
            Conception = (IConception) info.GetValue("Conception", typeof(IConception));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("IsMain", IsMain);
            info.AddValue("Conception", Conception);
        }
    }
}
