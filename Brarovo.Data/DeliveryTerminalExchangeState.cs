using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация об обмене данными с сервером для одного удаленного терминала.
    /// </summary>
    [DataClass("DeliveryTerminalExchangeState")]
    public class DeliveryTerminalExchangeState: CachedEntity
    {

        /// <summary>
        /// Access mode
        ///
        ///   - ReadOnly for fields:
        ///      - id
        ///      - deliveryTerminal
        ///      - knownRevision
        ///  - NullablePersistedEntityRef for field deliveryTerminal
        /// </summary>
        private Guid? terminalId;

        /// Access mode
        ///
        ///   - ReadOnly for fields:
        ///      - id
        ///      - deliveryTerminal
        ///      - knownRevision
        ///  - NullablePersistedEntityRef for field deliveryTerminal
        /// </summary>
        [NotNullField]
        private DeliveryTerminal deliveryTerminal;


        /// Access mode
        ///  - ReadWrite for field knownRevision
        ///
        ///   - ReadOnly for fields:
        ///      - id
        ///      - deliveryTerminal
        /// </summary>
        private int knownRevision;

        /// Access mode
        ///  - ReadWrite for field knownRevision
        ///
        ///   - ReadOnly for fields:
        ///      - id
        ///      - deliveryTerminal
        /// </summary>
        private DateTime? lastExchangeDate;

        /// <summary>
        /// Protected empty constructor for the data framework; deliveryTerminal stays null here
        /// despite the NotNullField mark.
        /// </summary>
        protected DeliveryTerminalExchangeState()
            : base()
        {
        }

        /// <summary>
        /// deliveryTerminal is stored without the null check the property setter does, so a null
        /// passed here is kept.
        /// </summary>
        public DeliveryTerminalExchangeState(Guid id, DeliveryTerminal deliveryTerminal, int knownRevision)
            : base(id)
        {
            this.deliveryTerminal = deliveryTerminal;
            this.knownRevision = knownRevision;
        }

        /// <summary>
        /// knownRevision starts at 0 with this constructor, and lastExchangeDate stays null until
        /// the first exchange is recorded.
        /// </summary>
        public DeliveryTerminalExchangeState(Guid id, DeliveryTerminal deliveryTerminal)
            : base(id)
        {
            this.deliveryTerminal = deliveryTerminal;
        }

        public Guid? TerminalId
        {
            // terminalId is kept apart from deliveryTerminal and is not synced with
            // deliveryTerminal.Id when either changes.
            get { return terminalId; }
            set { terminalId = value; }
        }

        public DeliveryTerminal DeliveryTerminal
        {
            get { return deliveryTerminal; }
            set
            {
                // Same NotNull rule as the field attribute; the terminal reference can be replaced
                // but never cleared.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                deliveryTerminal = value;
            }
        }

        public int KnownRevision
        {
            get { return knownRevision; }
            set { knownRevision = value; }
        }

        public DateTime? LastExchangeDate
        {
            get { return lastExchangeDate; }
            set { lastExchangeDate = value; }
        }
    }
}
