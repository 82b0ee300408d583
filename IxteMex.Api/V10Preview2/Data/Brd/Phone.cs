/*
 * Holds one phone number with a main flag, implements IPhone, and serializes both under their
 * property names. Client keeps a read-only list of these.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class Phone : IPhone
    {
        public Phone()
        {
        }

        public string Value { get; set; }

        public bool IsMain { get; set; }

        #region Serialization

        /// <summary>
        /// Value may be null, but IsMain must be a stored bool, or the unboxing cast fails.
        /// </summary>
        private Phone(SerializationInfo info, StreamingContext context)
        {
            this.Value = (string)info.GetValue("Value", typeof(string));
            this.IsMain = (bool)info.GetValue("IsMain", typeof(bool));
        }

        /// <summary>
        /// Requires the SerializationFormatter permission of direct callers, rejects a null
        /// container, then writes the two keys the constructor reads.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Value", this.Value);
            info.AddValue("IsMain", this.IsMain);
        }
        #endregion
    }
}
