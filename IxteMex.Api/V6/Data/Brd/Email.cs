/*
 * Stores an e-mail entry with its comment and main flag, and serializes all three properties under
 * fixed string keys that the private constructor reads back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Brd;

#endregion

namespace IxteMex.Api.V6.Data.Brd
{
    [Serializable]
    internal sealed class Email : IEmail, ISerializable
    {
		public Email()
        {
        }

        public string Value { get; set; }

        public string Comment { get; set; }

        public bool IsMain { get; set; }

        private Email(SerializationInfo info, StreamingContext context)
        {
            Value = (string)info.GetValue("Value", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
            // IsMain is unboxed to bool, so a stream holding a null or non-boolean value under
            // this key fails here.
            IsMain = (bool)info.GetValue("IsMain", typeof(bool));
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
