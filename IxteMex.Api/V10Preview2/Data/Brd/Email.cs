/*
 * Holds one email address with a comment and a main flag, implements IEmail, and serializes the
 * three values under their property names through GetObjectData and the private constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class Email : IEmail
    {
        public Email()
        {
        }

        public string Value { get; set; }

        public string Comment { get; set; }

        public bool IsMain { get; set; }

        #region Serialization

        /// <summary>
        /// IsMain is unboxed to bool, so the stream must hold a bool under that key; a null there
        /// fails the cast.
        /// </summary>
        private Email(SerializationInfo info, StreamingContext context)
        {
            this.Value = (string)info.GetValue("Value", typeof(string));
            this.Comment = (string)info.GetValue("Comment", typeof(string));
            this.IsMain = (bool)info.GetValue("IsMain", typeof(bool));
        }

        /// <summary>
        /// Writes the same three keys the constructor reads, in any order, since lookup is by name.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Value", this.Value);
            info.AddValue("Comment", this.Comment);
            info.AddValue("IsMain", this.IsMain);
        }
        #endregion
    }
}
