extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
namespace IxteMex.Api.V4.Data.Organization.Sections
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Стол зала.
    /// </summary>
    [Serializable]
    internal sealed class Table : Api.Data.Entity, ITable, ISerializable
    {
        public Table(Guid id) : base(id)
        {
        }

        public int Number { get; set; }

        private Table(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Number = (int) info.GetValue("Number", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
        }
    }
}
