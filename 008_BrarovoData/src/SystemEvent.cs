/*
 * Entity recording one system event: the id of the instance it concerns, a server-side timestamp,
 * a required event type and a required description. It also holds optional ServerVolatileInfo and
 * ServerFingerPrintsInfo objects.
 */
using System;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("SystemEvent")]
  public class SystemEvent : Entity {

    private System.Guid instanceId;
    /// <summary>
    /// The timestamp is stored as given; no time zone conversion or Kind check is applied.
    /// </summary>
    private System.DateTime dateTimeServer;
    [NotNullField]
    private Brarovo.Data.SystemEventType eventType;
    private Brarovo.Data.ServerVolatileInfo info;
    private Brarovo.Data.ServerFingerPrintsInfo owner;

    /// <summary>
    /// Starts as an empty string, so an object built by the protected constructor still has a
    /// non-null description.
    /// </summary>
    [NotNullField, HasDefaultValue]
    private string description = "";

    protected SystemEvent() {
    }

    public SystemEvent(System.Guid id, System.Guid instanceId, System.DateTime dateTimeServer, Brarovo.Data.SystemEventType eventType, string description, Brarovo.Data.ServerVolatileInfo info, Brarovo.Data.ServerFingerPrintsInfo owner)
        : base(id) {
      this.instanceId = instanceId;
      this.dateTimeServer = dateTimeServer;
      this.eventType = eventType;
      this.description = description;
      this.info = info;
      this.owner = owner;
    }
    /// <summary>
    /// Shorter form that leaves Info and Owner null; use the other constructor or the setters to
    /// fill them.
    /// </summary>
    public SystemEvent(System.Guid id, System.Guid instanceId, System.DateTime dateTimeServer, Brarovo.Data.SystemEventType eventType, string description)
        : base(id) {
      this.instanceId = instanceId;
      this.dateTimeServer = dateTimeServer;
      this.eventType = eventType;
      this.description = description;
    }

    public System.Guid InstanceId {
      get {
        return instanceId;
      }
      set {
        instanceId = value;
      }
    }
    public System.DateTime DateTimeServer {
      get {
        return dateTimeServer;
      }
      set {
        dateTimeServer = value;
      }
    }
    public Brarovo.Data.SystemEventType EventType {
      get {
        return eventType;
      }
      set {
        // Null is refused here to honor the NotNullField mark, and the same check guards
        // Description.
        if(value == null) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        eventType = value;
      }
    }
    public string Description {
      get {
        return description;
      }
      set {
        if(value == null) {
          throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        description = value;
      }
    }
    public Brarovo.Data.ServerVolatileInfo Info {
      get {
        return info;
      }
      set {
        info = value;
      }
    }
    public Brarovo.Data.ServerFingerPrintsInfo Owner {
      get {
        return owner;
      }
      set {
        owner = value;
      }
    }
  }
}
