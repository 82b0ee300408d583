/*
 * Holds one phone number as a string with a flag marking it as main, and serializes the two values
 * under keys matching the property names.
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
	internal sealed class Phone: IPhone
	{
		public Phone()
		{
		}

		public String Value { get; set; }

		public Boolean IsMain { get; set; }

		#region ISerializable

		/// <summary>
		/// Value may be null after reading; IsMain is unboxed to Boolean, so its key must hold a
		/// value.
		/// </summary>
		private Phone(SerializationInfo info, StreamingContext context)
		{
			Value = (String)info.GetValue("Value", typeof(String));
			IsMain = (Boolean)info.GetValue("IsMain", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Value", Value);
			info.AddValue("IsMain", IsMain);
		}

		#endregion
	}
}
