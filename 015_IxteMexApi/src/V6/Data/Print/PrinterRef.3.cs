extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Data.Print
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMex.Api.Data;

    using api = IxteMexApiV6::IxteMex.Api.Data.Print;

    /// <summary>
    /// Represents reference to printer.
    /// </summary>
    [Serializable]
    internal sealed class PrinterRef : Entity, api.IPrinterRef, ISerializable
    {
        /// <summary>
        /// Creates an instance of <see cref="PrinterRef"/>.
        /// </summary>
        /// <param name="id">The printer ID</param>
        public PrinterRef(Guid id) : base(id) { }

        /// <summary>
        /// Specifies that validate the printer on its existence in the system
        /// </summary>
        public Boolean CheckIsConfigured { get; set; }

        /// <summary>
        /// Deserialization constructor; it restores only the identifier and CheckIsConfigured.
        /// </summary>
        private PrinterRef(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CheckIsConfigured = (Boolean)info.GetValue("CheckIsConfigured", typeof(Boolean));
        }

        /// <summary>
        /// see <see cref="ISerializable.GetObjectData"/>
        /// </summary>
        /// <param name="info">see <see cref="ISerializable.GetObjectData"/></param>
        /// <param name="context">see <see cref="ISerializable.GetObjectData"/></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adding a property means writing it here and reading it in the private constructor
            // under the same key.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CheckIsConfigured", CheckIsConfigured);
        }
    }
}
