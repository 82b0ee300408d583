/*
 * Defines three data classes: two extend AgentConfigTask to carry the Guids, model and settings
 * for adding or removing a device, and one extends AgentMessage to carry DeviceSettings. Each has
 * a protected parameterless constructor and a public one that passes success, id and deviceId to
 * the base and stores the rest. Every extra value is a plain field behind a get/set property with
 * no checks.
 */
namespace Brarovo.Data
{
    
    [Brarovo.Framework.Data.DataClass("AddDeviceTask")]
    public class AddDeviceTask : AgentConfigTask
    {
        private System.Nullable<System.Guid> newId;
        
        private string newModel;
        
        private DeviceSettings newSettings;
        
        /// <summary>
        /// Leaves every field at its default, so NewId, NewModel and NewSettings stay null until
        /// their setters run.
        /// </summary>
        protected AddDeviceTask() {
        }
        
        /// <summary>
        /// The first three arguments go to the base constructor; newId, newModel and newSettings
        /// are stored as given, null included.
        /// </summary>
        public AddDeviceTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, System.Nullable<System.Guid> newId, string newModel, DeviceSettings newSettings) : 
                base(success, id, deviceId) {
            this.newId = newId;
            this.newModel = newModel;
            this.newSettings = newSettings;
        }
        
        /// <summary>
        /// Nullable, so a task can exist without a new Guid; check HasValue before reading Value.
        /// </summary>
        public System.Nullable<System.Guid> NewId {
            get {
                return this.newId;
            }
            set {
                this.newId = value;
            }
        }
        
        public string NewModel {
            get {
                return this.newModel;
            }
            set {
                this.newModel = value;
            }
        }
        
        public DeviceSettings NewSettings {
            get {
                return this.newSettings;
            }
            set {
                this.newSettings = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClass("RemoveDeviceTask")]
    public class RemoveDeviceTask : AgentConfigTask
    {
        private System.Nullable<System.Guid> removeId;
        
        protected RemoveDeviceTask() {
        }
        
        /// <summary>
        /// removeId is kept apart from the deviceId given to the base, and either may be null.
        /// </summary>
        public RemoveDeviceTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, System.Nullable<System.Guid> removeId) : 
                base(success, id, deviceId) {
            this.removeId = removeId;
        }
        
        public System.Nullable<System.Guid> RemoveId {
            get {
                return this.removeId;
            }
            set {
                this.removeId = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClass("AgentMsgSetup")]
    public class AgentMsgSetup : AgentMessage
    {
        private DeviceSettings settings;
        
        protected AgentMsgSetup() {
        }
        
        /// <summary>
        /// settings is stored as given, with no null check.
        /// </summary>
        public AgentMsgSetup(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, DeviceSettings settings) : 
                base(success, id, deviceId) {
            this.settings = settings;
        }
        
        public DeviceSettings Settings {
            get {
                return this.settings;
            }
            set {
                this.settings = value;
            }
        }
    }
}
