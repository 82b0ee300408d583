using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// Информация о терминале с сервера.
    /// Access mode
    ///  - ReadOnlyPartially for fields:
    ///    - Terminal
    ///    - DepartmentEntityId
    ///    - GroupId
    ///  - ReadOnly for fields:
    ///    - Registered
    ///    - Deleted
    ///    - Name
    ///    - FullRMSVersion
    ///  - ReadWrite for fields:
    ///    - CustomName
    ///    - Conception
    ///    - TerminalSettings
    ///    - Addres
    ///    - ProtocolVersion
    /// </summary>
    [DataClass("DeliveryTerminal")]
    public class DeliveryTerminal : CachedEntity
    {

        /// Access mode
        ///  - ReadWrite for fields:
        ///    - Terminal
        ///    - Centralized
        /// </summary>
        private Terminal terminal;

        /// <summary>
        /// No access-mode note is given for conception; it is read and written freely through the
        /// property.
        /// </summary>
        private Conception conception;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field registered
        /// </summary>
        private bool registered;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field deleted
        /// </summary>
        private bool deleted;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field name
        /// </summary>
        private string name;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field customName
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string customName = "";

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field departmentEntityId
        /// </summary>
        private Guid? departmentEntityId;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field groupId
        /// </summary>
        private Guid? groupId;

        private DeliveryTerminalSettings terminalSettings;

        private string fullRMSVersion;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field protocolVersion
        /// </summary>
        private int? protocolVersion;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field clientPriceCategory
        /// </summary>
        private ClientPriceCategory clientPriceCategory;

        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field address
        /// </summary>
        private string address;

        private string technicalInformation;

        /// Access mode
        ///   - ReadOnly for fields:
        ///      - id
        ///      - timeZone
        ///  - ReadWrite for fields:
        ///      - deliveryTerminal
        ///      - knownRevision
        /// </summary>
        private DeliveryTerminalTimeZoneInfo timeZoneInfo;

        protected DeliveryTerminal()
            : base()
        {
        }

        /// <summary>
        /// customName keeps its initial empty string here, so it is never null even when unset.
        /// </summary>
        public DeliveryTerminal(
            Guid id,
            bool registered,
            bool deleted,
            string name,
            string fullRMSVersion)
            : base(id)
        {
            // Other references such as terminal, settings and time zone info are not set by this
            // constructor and stay null.
            this.registered = registered;
            this.deleted = deleted;
            this.name = name;
            this.fullRMSVersion = fullRMSVersion;
        }

        /// <summary>
        /// Id-only constructor leaves registered and deleted false and name and fullRMSVersion
        /// null.
        /// </summary>
        public DeliveryTerminal(Guid id) : base(id)
        {
        }

        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }

        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }

        public bool Registered
        {
            get { return registered; }
            set { registered = value; }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string CustomName
        {
            get { return customName; }
            set
            {
                // Null is rejected because the field is marked NotNullField; use an empty string
                // to clear the custom name.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                customName = value;
            }
        }

        /// <summary>
        /// Finder
        ///
        /// Department.UUID - cooking department
        /// </summary>
        public Guid? DepartmentEntityId
        {
            get { return departmentEntityId; }
            set { departmentEntityId = value; }
        }

        /// <summary>
        /// Finder
        ///
        /// TerminalGroup.terminalGroupId - card group for all centralized terminals
        /// </summary>
        public Guid? GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        public DeliveryTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        public string FullRMSVersion 
        {
            get { return fullRMSVersion; }
            set { fullRMSVersion = value; }
        }

        public int? ProtocolVersion
        {
            // Null means no protocol version was reported; a value is meant to be compared with
            // DeliveryPluginProtocol.Version.
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        public ClientPriceCategory ClientPriceCategory
        {
            get { return clientPriceCategory; }
            set { clientPriceCategory = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string TechnicalInformation
        {
            get { return technicalInformation; }
            set { technicalInformation = value; }
        }

        public DeliveryTerminalTimeZoneInfo TimeZoneInfo
        {
            // Time zone info may be null when the server sent none, so read its Current and Future
            // only after a null check.
            get { return timeZoneInfo; }
            set { timeZoneInfo = value; }
        }
    }
}
