/*
 * Holds one email address with a comment and a main-address flag, and serializes the three values
 * under keys named after the properties.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class Email : IEmail, ISerializable
	{
        public Email()
        {
		}
		
		public string Value
		{
			get;
			set;
		}
		
		public string Comment
		{
			get;
			set;
		}
		
		/// <summary>
		/// IsMain belongs to each item, and nothing here stops several emails in one list from all
		/// being marked main.
		/// </summary>
		public bool IsMain
		{
			get;
			set;
		}

		/// <summary>
		/// Deserialization constructor for the formatter. It reads the same three keys that
		/// GetObjectData writes and throws if any of them is absent.
		/// </summary>
		private Email(SerializationInfo info, StreamingContext context)
		{
			Value = (string)info.GetValue("Value", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Value", this.Value);
			info.AddValue("Comment", this.Comment);
			info.AddValue("IsMain", this.IsMain);
		}
	}
}
