using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Delivery
{
    /// <summary>
    /// The delivery terminal registered on the main cash, sent to the other terminals with the
    /// revision it was registered under.
    /// </summary>
    [DataContract]
    internal sealed class DeliveryTerminalInfo
    {
        /// <summary>
        /// Null while no delivery terminal is registered.
        /// </summary>
        [DataMember]
        public Guid? DeliveryTerminalId { get; set; }

        [DataMember]
        public Guid Revision { get; set; }
    }
}
