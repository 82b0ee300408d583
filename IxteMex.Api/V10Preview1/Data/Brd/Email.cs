/*
 * Holds one e-mail address with an optional comment and a flag marking it as the main one. It
 * serializes those three values under keys matching the property names.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class Email: IEmail
	{
		public Email()
		{
		}
		
		public String Value { get; set; }
		
		public String Comment { get; set; }

		/// <summary>
		/// IsMain is a plain flag; this class does not compare it against other Email objects.
		/// </summary>
		public Boolean IsMain { get; set; }

		#region ISerializable

		/// <summary>
		/// The Boolean unbox on IsMain needs the key to hold a value, while Value and Comment may
		/// come back null.
		/// </summary>
		private Email(SerializationInfo info, StreamingContext context)
		{
			Value = (String)info.GetValue("Value", typeof(String));
			Comment = (String)info.GetValue("Comment", typeof(String));
			IsMain = (Boolean)info.GetValue("IsMain", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Value", Value);
			info.AddValue("Comment", Comment);
			info.AddValue("IsMain", IsMain);
		}

		#endregion
	}
}
