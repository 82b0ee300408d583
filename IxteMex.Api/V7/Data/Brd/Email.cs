/*
 * One email address with a comment and a main-address flag, carried through .NET custom
 * serialization. GetObjectData writes Value, Comment and IsMain under their own names, and the
 * private constructor reads those three keys back.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
    [Serializable]
    internal sealed class Email: IEmail, ISerializable
    {
        public Email()
        {
        }

        public string Value { get; set; }

        public string Comment { get; set; }

        public bool IsMain { get; set; }

        private Email(SerializationInfo info, StreamingContext context)
        {
            Value = (string) info.GetValue("Value", typeof(string));
            Comment = (string) info.GetValue("Comment", typeof(string));
            // IsMain is unboxed as a non-nullable bool, so its entry must exist. This class does
            // not ensure that only one email is marked main.
            IsMain = (bool) info.GetValue("IsMain", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Value", Value);
            info.AddValue("Comment", Comment);
            info.AddValue("IsMain", IsMain);
        }
    }
}
