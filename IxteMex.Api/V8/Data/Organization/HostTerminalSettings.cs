/*
 * Stores per-terminal settings on top of an Entity with a Guid id: whether this terminal is the
 * main one, plus its formatting culture and its UI culture. It round-trips the id and all three
 * settings through formatter serialization under fixed keys.
 */
extern alias IxteMexApiV8;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class HostTerminalSettings : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Organization.IHostTerminalSettings, ISerializable, IEntity
    {
        public HostTerminalSettings(Guid id) : base(id)
        {
        }

        public bool IsMainTerminal { get; set; }

        /// <summary>
        /// Culture and UICulture are separate CultureInfo objects. Each is written as a whole
        /// object and may be null, in which case null is restored.
        /// </summary>
        public CultureInfo Culture { get; set; }

        public CultureInfo UICulture { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// The id is read in the base-constructor call because Entity takes it only as a
        /// constructor argument; the other keys are read by name afterwards.
        /// </summary>
        private HostTerminalSettings(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            IsMainTerminal = (bool)info.GetValue("IsMainTerminal", typeof(bool));
            Culture = (CultureInfo)info.GetValue("Culture", typeof(CultureInfo));
            UICulture = (CultureInfo)info.GetValue("UICulture", typeof(CultureInfo));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // "Id" is written so the private constructor can hand it back to the Entity base.
            info.AddValue("Id", Id);
            info.AddValue("IsMainTerminal", IsMainTerminal);
            info.AddValue("Culture", Culture);
            info.AddValue("UICulture", UICulture);
        }

        #endregion

        /// <summary>
        /// Forwards the explicit IEntity.Id to the inherited Id, so callers using either type see
        /// the same Guid.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
