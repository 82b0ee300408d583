/*
 * Wraps a single container name and serializes it by hand under the key Name, matched between
 * GetObjectData and the private deserialization constructor.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class Container : IxteMexApiV8::IxteMex.Api.Data.Assortment.IContainer, ISerializable
    {
        public Container()
        {
        }

        [NotNull, ValidateNotNullOrWhitespace]
        public string Name { get; set; }

        private Container(SerializationInfo info, StreamingContext context)
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// The LinkDemand lets only callers holding the SerializationFormatter permission link to
        /// this method, and the null check rejects a missing info before any write.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Name", Name);
        }
    }
}
