/*
 * Defines a persisted root entity that holds one plugin's settings record: a plugin key, an
 * optional bound entity id, a version number, a display name and a raw value string. Callers build
 * it through one of the two constructors that pass the id to the PersistedEntity base. They then
 * read or change fields through properties. Only the two string properties reject null.
 */
namespace Brarovo.Data
{
    using System;
    using Common.CodeAnnotations;

    using Framework.Data;
    using JetBrains.Annotations;

    
    [RootEntity, DataClass("PluginSettings")]
    public class PluginSettings: PersistedEntity
    {
        private Guid pluginKey;

        /// <summary>
        /// Null when the settings are not bound to one entity. The four-argument constructor never
        /// assigns it, so it stays null there.
        /// </summary>
        private Guid? boundEntityId;

        private int version;

        [NotNullField, HasDefaultValue]
        private string displayName = "";

        /// <summary>
        /// The "" initializers run before any constructor body. They are what the parameterless
        /// constructor leaves; the other constructors overwrite them with their arguments.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string rawValue = ""; // Raw value.             

        /// <summary>
        /// Although this constructor is public, 
        /// it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code" +
            ", because it is intended for RPC purposes only.")]
        public PluginSettings() {
        }

        public PluginSettings(Guid id, Guid pluginKey, Guid? boundEntityId, int version,
            string displayName, string rawValue) : base(id) {
            this.pluginKey = pluginKey;
            this.boundEntityId = boundEntityId;
            this.version = version;
            this.displayName = displayName;
            this.rawValue = rawValue;
        }

        /// <summary>
        /// make settings with unbound id (on all entities)
        /// </summary>
        public PluginSettings(Guid id, Guid pluginKey, string displayName, string rawValue) : base(id) {
            // boundEntityId and version are not assigned here, so they keep their defaults of null
            // and 0.
            this.pluginKey = pluginKey;
            this.displayName = displayName;
            this.rawValue = rawValue;
        }

        public Guid PluginKey {
            get { return pluginKey; }
            set{ pluginKey = value; }
        }

        public Guid? BoundEntityId {
            get { return boundEntityId; }
            set{ boundEntityId = value; }
        }

        public int Version {
            get { return version; }
            set{ version = value; }
        }

        [NotNull]
        public string DisplayName {
            get { return displayName; }
            set {
                // Null is rejected with an ArgumentNullException whose parameter name is "value".
                // An empty string is accepted.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                displayName = value;
            }
        }

        [NotNull]
        public string RawValue {
            get { return rawValue; }
            set {
                // Same check as DisplayName: null throws and the field keeps its previous value.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                rawValue = value;
            }
        }
    }
}
