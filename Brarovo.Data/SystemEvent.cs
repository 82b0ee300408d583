/*
 * Records one server event as an entity: an instance Guid, a server date-time, a required
 * SystemEventType, a required description, and two optional objects, a ServerVolatileInfo and a
 * ServerFingerPrintsInfo owner. The longer constructor fills every field, while the shorter one
 * leaves info and owner null. The two required fields are guarded only in their setters, so a null
 * passed to a constructor is stored as given.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data {
    [DataClassAttribute("SystemEvent")]
    public class SystemEvent : Entity {
        /// <summary>
        /// Guid is a value type, so InstanceId is never null.
        /// </summary>
        private Guid instanceId;
        /// <summary>
        /// Stored as given; its DateTimeKind is not changed here, so the value keeps whatever Kind
        /// the caller supplied.
        /// </summary>
        private System.DateTime dateTimeServer;

        [NotNullFieldAttribute]
        private SystemEventType eventType;

        /// <summary>
        /// The initializer gives Description a non-null value even under the protected constructor;
        /// both public constructors overwrite it with the argument they receive.
        /// </summary>
        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private String description = "";

        private ServerVolatileInfo info;

        private ServerFingerPrintsInfo owner;

        /// <exclude/>
        protected SystemEvent() {
        } // constructor

        /// <exclude/>
        public SystemEvent(Guid id, Guid instanceId, System.DateTime dateTimeServer, SystemEventType eventType, String description, ServerVolatileInfo info, ServerFingerPrintsInfo owner)
            : base(id) {
            this.instanceId = instanceId;
            this.dateTimeServer = dateTimeServer;
            this.eventType = eventType;
            this.description = description;
            this.info = info;
            this.owner = owner;
        } // constructor

        /// <exclude/>
        public SystemEvent(Guid id, Guid instanceId, System.DateTime dateTimeServer, SystemEventType eventType, String description)
            : base(id) {
            // This shorter constructor does not set info or owner, so both stay null.
            this.instanceId = instanceId;
            this.dateTimeServer = dateTimeServer;
            this.eventType = eventType;
            this.description = description;
        } // constructor

        #region Properties

        public Guid InstanceId {
            get {
                return instanceId;
            }
            set {
                instanceId = value;
            }
        } // InstanceId

        public System.DateTime DateTimeServer {
            get {
                return dateTimeServer;
            }
            set {
                dateTimeServer = value;
            }
        } // DateTimeServer

        public SystemEventType EventType {
            get {
                return eventType;
            }
            set {
                // Throwing before the assignment leaves the previous event type in place.
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                eventType = value;
            }
        } // EventType

        public String Description {
            get {
                return description;
            }
            set {
                // Only null is rejected here; an empty or whitespace description is accepted.
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                description = value;
            }
        } // Description

        public ServerVolatileInfo Info {
            get {
                return info;
            }
            set {
                info = value;
            }
        } // Info

        public ServerFingerPrintsInfo Owner {
            get {
                return owner;
            }
            set {
                owner = value;
            }
        } // Owner

        #endregion

    } // SystemEvent
} // namespace Brarovo.Data
